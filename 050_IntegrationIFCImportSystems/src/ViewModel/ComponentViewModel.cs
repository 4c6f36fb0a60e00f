/*
 * Preview model for one component in an IFC system import. It groups IFC type and instance pairs,
 * holds the chosen classification and article, mirrors another system's component when it is a
 * duplicate, and writes the result through the persisters in Import. The constructor adds the
 * first instance and, for an empty or "TFM 3451:2009" classification type, fills the
 * classification suggestions. Setting Classification rebuilds the article suggestions and pushes
 * name and inclusion changes to every mirroring component. ImportSystem must be assigned before
 * most members are used. SetImportStatus must follow Import so that a failed transaction reopens
 * the occurrence selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.Icons;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Integration.IFCImport.Systems.DialogService;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Integration.Ifc;
using Ifc.Base.IfcClasses;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Domain;
using Languages;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class ComponentViewModel : PreviewElementViewModel
    {
        /// <summary>
        /// The constructor adds the first entry; Import and RefreshCachedProperties read the first
        /// element.
        /// </summary>
        readonly List<ComponentInstanceViewModel> instances;
        /// <summary>
        /// Target component in the database, chosen by the user or created by Import; a non-null
        /// value makes IsExisting true.
        /// </summary>
        private IImportComponent importOccurrence;
        private bool isIncluded;
        private List<PropertyViewModel> cachedProperties;
        /// <summary>
        /// Records whether cachedProperties was built with instance properties, so GetProperties
        /// can tell whether the cache fits the request.
        /// </summary>
        private bool cachedPropertiesHasInstanceInfo;

        /// <summary>
        /// GlobalId property of the first instance, kept apart so GetProperties can append it to a
        /// type-only property list.
        /// </summary>
        private PropertyViewModel instanceGlobalIDProperty;
        /// <summary>
        /// Set only when Import created a new component, and cleared again by SetImportStatus.
        /// </summary>
        private bool isImportedInCurrentTransaction;
        private IImportComponentClassification classification;
        private IImportArticle selectedArticle;
        private IImportArticle importNewArticle;
        private readonly IClassificationSelector componentClassificationSelector;
        private string name;
        private readonly IClassificationEntryCacheManager classificationCacheManger;
        private bool isBaseComponent;
        /// <summary>
        /// Component in another system that this one mirrors; its name, inclusion and occurrence
        /// are taken over.
        /// </summary>
        private ComponentViewModel isDuplicateOf;
        private SolidColorBrush importCountBackground;
        /// <summary>
        /// Once the user picks a classification, State shows green whatever the suggestion count
        /// is.
        /// </summary>
        private bool manualSelectedClassification;


        /// <summary>
        /// MembersInOtherSystems, ArticleSuggestions and the cache manager are assigned before
        /// Classification is set, because that setter uses all three.
        /// </summary>
        internal ComponentViewModel(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration config, string classificationType,
                                    SystemAndComponentBuilder logger, IClassificationSelector componentClassificationSelector, IClassificationEntryCacheManager componentClassificationCacheManager)
        {
            instances = new List<ComponentInstanceViewModel>();
            AddInstance(ifcType, ifcInstance);
            this.ImportConfiguration = config;
            
            this.componentClassificationSelector = componentClassificationSelector;
            ClassificationSuggestions = new ObservableCollection<IImportComponentClassification>();
            ArticleSuggestions = new ObservableCollection<IImportArticle>();
            MembersInOtherSystems = new List<ComponentViewModel>();
            IsNotAlreadyImported = true;
            this.classificationCacheManger = componentClassificationCacheManager;
            // Suggestions are built only for a null, empty or "TFM 3451:2009" type; any other type
            // leaves the suggestions empty and Classification null.
            if (string.IsNullOrEmpty(classificationType) || classificationType == "TFM 3451:2009")
            {
                var classificationSuggestionService = new ComponentClassificationSuggestionServiceTfm();
                // An exact "TFM 3451:2009" uses the 2009 system service, while a null or empty
                // type falls back to the older service.
                ISetSystemClassificationSuggestionService setSystemClassificationSuggestionService = classificationType == "TFM 3451:2009" 
                    ? new SetSystemClassificationSuggestionServiceTfm_3451_2009() 
                    : (ISetSystemClassificationSuggestionService)new SetSystemClassificationSuggestionServiceTfmOld(); 
                
                var suggestion = classificationSuggestionService.GetClassificationSuggestion(ifcType, ifcInstance, config, logger);
                if (suggestion != null)
                {
                    // The system classification is set on the suggestion before its records are
                    // read, and its result is kept in SystemClassificationSuggestion below.
                    setSystemClassificationSuggestionService.SetSystemClassificationSuggestion(suggestion, ifcType, ifcInstance, config, logger);
                    ClassificationSuggestions.AddRangeUnique(
                        suggestion.GetClassificationRecords(classificationCacheManger, logger));
                    Classification = ClassificationSuggestions.Any() ? ClassificationSuggestions[0] : null;
                    SystemClassificationSuggestion = suggestion.SystemClassificationSuggestion;
                }
            }
        }

        public IImportComponentClassification Classification 
        {
            get { return classification; }
            // A value missing from the list is added so the selection is always among
            // ClassificationSuggestions; then articles are reloaded and mirrors refreshed.
            set
            {
                classification = value;
                if (value != null && !ClassificationSuggestions.Contains(value))
                {
                    ClassificationSuggestions.Add(value);
                }
                
                Notify(() => ExistingComponents);
                Notify(() => Classification);
                UpdateArticleSuggestions(Classification);

                UpdateDuplicateValues();
            }
        }
        public ObservableCollection<IImportComponentClassification> ClassificationSuggestions { get; private set; }
        public ObservableCollection<IImportArticle> ArticleSuggestions { get; private set; }

        /// <summary>
        /// Loads only the articles directly linked to the classification
        /// (IncludeIndirectMatches.None); AddRangeUnique skips entries already present, and the
        /// new-article placeholder is appended last.
        /// </summary>
        private void UpdateArticleSuggestions(IImportComponentClassification forClassification)
        {
            ArticleSuggestions.Clear();
            if (forClassification != null)
            {
                var articles = classificationCacheManger.GetArticlesForClassification(forClassification.Classification, Domain.ClassificationEntryFilters.IncludeIndirectMatches.None);
                ArticleSuggestions.AddRangeUnique(articles.Select(a => new ImportArticle(a)));
            }
            UpdateNewArticleSuggestion();
        }

        /// <summary>
        /// The previous placeholder is removed first, so the list holds at most one placeholder,
        /// named after the current Name. If no entry's name matches Name (ignoring case),
        /// SelectedArticle stays as it was.
        /// </summary>
        private void UpdateNewArticleSuggestion()
        {
            if (ArticleSuggestions.Contains(importNewArticle))
            {
                ArticleSuggestions.Remove(importNewArticle);
            }
            importNewArticle = new ImportNewArticle(Name);
            ArticleSuggestions.Add(importNewArticle);
            var found = ArticleSuggestions.FirstOrDefault(s => string.Equals(s.Name, Name, StringComparison.CurrentCultureIgnoreCase));
            if (found != null)
            {
                SelectedArticle = found;
            }
            Notify(() => ArticleState);
        }

        public IImportArticle SelectedArticle
        {
            get { return selectedArticle; }
            set
            {
                selectedArticle = value;
                Notify(() => ExistingComponents);
                Notify(() => SelectedArticle);
                UpdateDuplicateValues();
            }   
        }
        
        /// <summary>
        /// The count includes the placeholder from UpdateNewArticleSuggestion, so after any refresh
        /// a count of 1 means the list holds only the placeholder; 0 is possible only before the
        /// first refresh.
        /// </summary>
        public SolidColorBrush ArticleState => 
            IsAlreadyImported ? Brushes.White :
            ArticleSuggestions.Count == 1 ? Brushes.Green :
            ArticleSuggestions.Count > 1 ? Brushes.Orange :
            Brushes.Red;

        /// <summary>
        /// Each call returns a new, empty collection.
        /// </summary>
        public override System.Collections.ObjectModel.ObservableCollection<Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel> ContextMenuItems => new System.Collections.ObjectModel.ObservableCollection<Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel>();

        public bool IsBaseComponent
        {
            get { return isBaseComponent; }
            set
            {
                isBaseComponent = value;
                Notify(() => Icon);
                Notify(() => IsBaseComponent);
                // Setting true clears the flag on every other component of the same system, so at
                // most one component stays marked this way; ImportSystem must be non-null.
                if (value)
                {
                    ImportSystem.ImportComponents.Where(i => i != this && i.IsBaseComponent).ForEach(i => i.IsBaseComponent = false);
                }
            }
        }

        public bool IsNewNotDuplicateSystemMember { get { return IsNew && !IsDupliacateSystemMember; } }
        public bool IsNewDupliacateSystemMember { get { return IsDuplicateOf != null && IsNew; } }
        public bool IsDupliacateSystemMember { get { return IsDuplicateOf != null; } }
        /// <summary>
        /// True for a mirror, or for a source that at least one mirror has registered with.
        /// </summary>
        public bool IsMultipleSystemMember { get { return IsDuplicateOf != null || MembersInOtherSystems.Any(); } }

        public SolidColorBrush ImportCountBackground
        {
            get { return importCountBackground; }
            set { importCountBackground = value;
            Notify(() => ImportCountBackground);
            }
        }

        /// <summary>
        /// The value must be non-null, since the setter dereferences it. The setter registers this
        /// component with the source, refreshes the source's ImportCount, and asks the source's
        /// system to update its base-component suggestion.
        /// </summary>
        internal ComponentViewModel IsDuplicateOf
        {
            get { return isDuplicateOf; }
            set
            {
                isDuplicateOf = value;
                Notify(() => IsMultipleSystemMember);
                Notify(() => IsNewNotDuplicateSystemMember);
                IsDuplicateOf.MembersInOtherSystems.Add(this);
                IsDuplicateOf.OnPropertyChanged("ImportCount");
                IsDuplicateOf.ImportSystem.UpdateBaseComponentStatusSuggestion();
            }
        }

        internal IList<ComponentViewModel> MembersInOtherSystems { get; private set; }

        /// <summary>
        /// Mirrors stay disabled, because their values come from the source.
        /// </summary>
        public override bool IsEnabled => IsIncluded && IsDuplicateOf == null;

        /// <summary>
        /// Example: a source with classification 123 named Pipe and article label Art gives "123:
        /// Pipe - Art".
        /// </summary>
        public string MultipleSystemDescInfo
        {
            get
            {
                if (IsDuplicateOf == null) return string.Empty;
                return string.Format("{0} - {1}",
                                     IsDuplicateOf.Classification != null ? 
                                     string.Format("{0}: {1}", IsDuplicateOf.Classification.Classification, IsDuplicateOf.Classification.ClassificationName) 
                                     : string.Empty,

                                     IsDuplicateOf.SelectedArticle != null ? IsDuplicateOf.SelectedArticle.Label : string.Empty);
            }
        }

        /// <summary>
        /// Example: three instances in a mirror give "3*".
        /// </summary>
        public string ImportCount
        {
            get { return ImportInstances.Count.ToString() + (IsDuplicateOf != null ? "*" : string.Empty); }
        }

        private void UpdateDuplicateValues() 
        {
            // Each registered mirror copies name and inclusion from this component.
            MembersInOtherSystems.ForEach(d => d.UpdateDuplicateValuesFromSource());
        }

        /// <summary>
        /// Writes the fields directly and not through the setters, so the mirror's article
        /// placeholder, its system inclusion and its own mirrors are not touched. The mirror counts
        /// as included only when both its system and the source are included.
        /// </summary>
        private void UpdateDuplicateValuesFromSource()
        {
            name = IsDuplicateOf.Name;
            isIncluded = ImportSystem.IsIncluded && IsDuplicateOf.IsIncluded;
            Notify(() => Name);
            Notify(() => IsIncluded);
            Notify(() => CanInclude);
            Notify(() => MultipleSystemDescInfo);
        }

        public override ImageSource Icon
        {
            get { return IconManager.GetOccurrenceImage(IsBaseComponent ? "SystemComponent" : "Component", ""); }
        }

        public override int ImportElementCount
        {
            get { return ImportInstances.Count; }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ComponentInstanceViewModel> ImportInstances
        {
            get { return instances; }
        }

        public SystemViewModel ImportSystem { get; set; }
        public bool IsExpanded { get { return false; } }

        public override bool IsIncluded
        {
            get
            {
                return isIncluded;
            }
            // Including a component also marks its system included; excluding it does not change
            // the system.
            set
            {
                isIncluded = value;
                Notify(() => IsIncluded);
                Notify(() => IsNotIncluded);
                Notify(() => IsEnabled);
                if (isIncluded && ImportSystem != null) ImportSystem.SetIncluded();
                UpdateDuplicateValues();
            }
        }

        /// <summary>
        /// A mirror can be included only while its source is included, unless it already points to
        /// an existing component.
        /// </summary>
        public bool CanInclude { get { return isDuplicateOf == null || isDuplicateOf.IsIncluded || IsExisting; } }

        public override HorizontalAlignment IconHorizontalAlignment { get { return HorizontalAlignment.Right; } }

        public override string Label
        {
            // Example: Name "Pump" with two instances gives "Pump (2)"; an existing occurrence
            // appends its Number in brackets after a localized short label.
            get
            {
                string content = string.Format("{0} ({1})", Name, instances.Count);
                if (importOccurrence != null)
                {
                    content += string.Format(" [{0}: {1}]", Languages.Language.GetLang("LANG_MIDAFEN_SHORT"), this.importOccurrence.Number);
                }
                return content;
            }
        }

        public override string Name
        {
            get { return name; }
            // Changing the name renames the new-article placeholder, may reselect a matching
            // article, and refreshes the mirrors.
            set
            {
                name = value;
                UpdateNewArticleSuggestion();
                UpdateDuplicateValues();
            }
        }

        public override int Level { get { return 0; } }

        public SolidColorBrush State
        {
            get
            {
                // Same colour scheme as ArticleState, but a manual classification choice also
                // counts as green.
                if (IsAlreadyImported)
                {
                    return Brushes.White;
                }
                if (ClassificationSuggestions.Count == 1 || manualSelectedClassification)
                {
                    return Brushes.Green;
                }
                if (ClassificationSuggestions.Count > 1)
                {
                    return Brushes.Orange;
                }
                return Brushes.Red;
            }
        }

        public string SystemClassificationSuggestion { get; private set; }

        public IImportComponent ImportOccurrence
        {
            get { return importOccurrence; }
            set
            {
                // Assigning the same value does nothing, so no refreshes are triggered.
                if (importOccurrence == value) return;
                importOccurrence = value;
                IsExisting = value != null;
                if (importOccurrence != null)
                {
                    // Name goes through its setter, so the article placeholder and the mirrors
                    // follow the existing label.
                    this.Name = importOccurrence.Label;
                    // Assigned to the field and not through the setter, so the article suggestions
                    // are not rebuilt. The suggestion list is replaced by a new collection holding
                    // only this classification.
                    this.classification = ImportOccurrence.GetClassification();
                    ClassificationSuggestions = new ObservableCollection<IImportComponentClassification>();
                    ClassificationSuggestions.Add(this.Classification);
                    Notify(() => ClassificationSuggestions);
                    Notify(() => State);
                }
                if (ImportSystem != null && ImportSystem.ImportComponents != null)
                {
                    // Other components refresh their choices, because a component picked here is
                    // excluded from their selectable lists.
                    ImportSystem.ImportComponents.Where(c => c != this).ForEach(c => c.RefreshExisting());
                }
                Notify(() => Classification);
                Notify(() => Name);
                Notify(() => IsExisting);
                Notify(() => IsNew);
            }
        }

        public CompositeCollection ExistingComponents
        {
            // ImportSystem must be non-null. The result is null without a classification or target
            // system; otherwise the empty string serves as a blank first entry before the matching
            // existing components.
            get
            {
                CompositeCollection compositeCollection = null;
                if (Classification != null && ImportSystem.TdbSystem != null)
                {
                    IEnumerable<IExistingComponent> selectableExistingComponents = GetSelectableExistingComponents();

                    compositeCollection = new CompositeCollection();
                    compositeCollection.Add(string.Empty);
                    compositeCollection.Add(new CollectionContainer() { Collection = selectableExistingComponents });
                }

                Notify(() => CanChooseExisting);
                return compositeCollection;
            }
        }

        public override bool CanChooseExisting
        {
            get
            {
                // Also requires ImportSystem to be non-null; the selectable list is evaluated in
                // full on each read.
                return IsIncluded && Classification != null && ImportSystem.TdbSystem != null 
                       && GetSelectableExistingComponents().Any();
            }
        }

        public TdbImportComponentConfiguration ImportConfiguration { get; set; }

        public void RefreshExisting()
        {
            Notify(() => CanChooseExisting);
            Notify(() => ExistingComponents);
        }

        public void RefreshInstanceCount()
        {
            Notify(() => ImportInstances);
        }

        public override void ChooseClassification(object param)
        {
            // The selector calls back with the result. Classification is set before
            // manualSelectedClassification, so State is notified only after the flag is true.
            this.componentClassificationSelector.SelectClassification(res =>
                {
                    this.Classification = new ImportComponentClassification(res);
                    manualSelectedClassification = true;
                    this.Notify(() => State);
                });
        }

        public void HandleComponentMoved(SystemViewModel newSystemVM, TdbImportComponentConfiguration newImportConfiguration)
        {
            this.ImportConfiguration = newImportConfiguration;
            this.ImportSystem = newSystemVM;
            // Clears the cache because the properties depend on the import configuration that was
            // just replaced.
            this.cachedProperties = null;
        }

        internal void AddInstance(IfcTypeObject type, IfcObject o)
        {
            instances.Add(new ComponentInstanceViewModel(o, type));
        }
        
        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties)
        {
            return GetProperties(getInstanceProperties, returnCachedProperties, false);
        }

        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties, bool alwaysReturnInstanceGlobalIDProperty)
        {
            // Rebuilds when there is no cache, when the caller refuses it, or when the cached mode
            // differs. Example: a cache built without instance info and a call with (true, true)
            // leads to a rebuild.
            if (cachedProperties != null && returnCachedProperties)
            {
                if (cachedPropertiesHasInstanceInfo != getInstanceProperties)
                {
                    RefreshCachedProperties(getInstanceProperties);
                }
            }
            else
            {
                RefreshCachedProperties(getInstanceProperties);
            }

            if (alwaysReturnInstanceGlobalIDProperty && !cachedPropertiesHasInstanceInfo)
            {
                // A copy with the GlobalId property appended is returned, so the cache itself
                // stays type-only.
                return new List<PropertyViewModel>(cachedProperties) { instanceGlobalIDProperty };
            }

            return cachedProperties;
        }

        internal bool Import(MidafenImportLogger logger, IImportComponentPersister persister, IImportSystemPersister importSystemPersister)
        {
            IImportComponent importComponent = this.importOccurrence;
            // A mirror reuses its source's occurrence. The source must have been imported earlier
            // in the same run, or the check below reports an error.
            if (IsDuplicateOf != null) 
            {
                importComponent = IsDuplicateOf.ImportOccurrence;
            }
            else if (importComponent == null)
            {
                // Only the base component passes the system's classification on to the new
                // component.
                var systemClassification = IsBaseComponent ? ImportSystem.Classification : null;
                importComponent = persister.ImportComponent(this.SelectedArticle, Classification, ImportInstances.Select(x => x.Instance),
                                                            classificationCacheManger, systemClassification, logger);                
                if (importComponent == null)
                {
                    logger.LogErr("Error creating component: " + Name + " in system: " + ImportSystem.TdbSystem.Name);
                    return false;
                }
                logger.NoComponentsImported++;
                isImportedInCurrentTransaction = true;
            }
            else
            {
                // An existing component only gets the GUIDs of the current instances and counts as
                // updated.
                persister.UpdateGuids(importComponent, ImportInstances.Select(x => x.Instance));
                logger.NoComponentsUpdated++;
            }
            if (importComponent == null)
            {
                logger.LogErr("Error importing: " + Name + " in system: " + ImportSystem.TdbSystem?.Name + " because the duplicated component was not imported. Please check that you have selected an item for all components to be imported.");
                return false;
            }

            if (IsBaseComponent)
            {
                // The base component becomes the system's SystemComponent and the system is saved;
                // other components get a membership, with isMember false for mirrors.
                this.ImportSystem.TdbSystem.System.SystemComponent = importComponent.Occurrence;
                importSystemPersister.Save(ImportSystem.TdbSystem);            
            }
            else
            {
                bool isMember = IsDuplicateOf == null;
                persister.SetSystemMembership(importComponent, ImportSystem.TdbSystem, isMember);
            } 

            var attributeValues = new Dictionary<string, object>();
            // Instance attributes are read from the first instance only, and missing values are
            // skipped. Two mappings with the same TdbAttribute would make Dictionary.Add throw.
            foreach (var at in ImportConfiguration.InstanceAttributes.Where(t => !string.IsNullOrEmpty(t.TdbAttribute)))
            {
                var value = instances.First().Instance.GetExProperty(at.IfcAttribute);
                if (value != null)
                {
                    attributeValues.Add(at.TdbAttribute, value.Value);
                }
            }
            if (attributeValues.Any())
            {
                persister.SetOccurrenceAttributeValues(importComponent.Occurrence, attributeValues);
            }

            var articleAttributeValues = new Dictionary<string, object>();
            var first = instances.FirstOrDefault();
            if (first != null)
            {
                // Type attributes come from the first instance's type, if it has one, and are
                // written to the article of the occurrence.
                foreach (var at in ImportConfiguration.TypeAttributes.Where(t => !string.IsNullOrEmpty(t.TdbAttribute)))
                {
                    var value = first.Type?.GetExProperty(at.IfcAttribute);
                    if (value != null)
                    {
                        articleAttributeValues.Add(at.TdbAttribute, value.Value);
                    }
                }
                if (articleAttributeValues.Any())
                {
                    persister.SetArticleAttributeValues(importComponent.Occurrence.Article, articleAttributeValues);
                }
            }

            // Keeps the result, so a later Import updates the component instead of creating it,
            // and mirrors can read it through ImportOccurrence.
            importOccurrence = importComponent;
            return true;
        }

        internal void SetImportStatus(bool success)
        {
            // Only a component created in this run is affected. After a failure, the setter clears
            // IsExisting and notifies the UI.
            if (isImportedInCurrentTransaction)
            {
                isImportedInCurrentTransaction = false;
                if (!success)
                {
                    ImportOccurrence = null; // Re-open selection of occurrence in UI
                }
            }
        }

        /// <summary>
        /// Name order: the configured "Name" property of the first instance that has one, then the
        /// first type name, then the first instance name. Each choice goes through the Name setter.
        /// </summary>
        internal void LoadNameFromInstance()
        {
            var instanceWithName = instances.FirstOrDefault(i => !string.IsNullOrEmpty(i.GetTdbProperty("Name", ImportConfiguration)));
            if (instanceWithName != null) this.Name = instanceWithName.GetTdbProperty("Name", ImportConfiguration);
            if (string.IsNullOrEmpty(Name))
            {
                var typeWithName = instances.Where(i => i.Type != null && !string.IsNullOrEmpty(i.TypeName)).Select(i => i.TypeName);
                if (typeWithName.Any())
                {
                    Name = typeWithName.First();
                }
                else
                {
                    var instanceNames = instances.Where(i => !string.IsNullOrEmpty(i.InstanceName)).Select(i => i.InstanceName);
                    if (instanceNames.Any()) Name = instanceNames.First();
                }
            }
            Notify(() => Name);
        }

        /// <summary>
        /// Properties are merged by Label across all instances, and null values are skipped.
        /// Example: "Length" 2 on one instance and 3 on another gives one entry holding both
        /// values. ImportInstances[0] requires at least one instance.
        /// </summary>
        private void RefreshCachedProperties(bool getInstanceProperties)
        {            
            var importConfig = ImportConfiguration;
            var cachedPropertyDict = new Dictionary<string, PropertyViewModel>();
            foreach (var instance in ImportInstances)
            {
                var instanceProperties = instance.GetProperties(importConfig, getInstanceProperties);
                foreach (var property in instanceProperties.Where(p => p.Value != null))
                {
                    if (cachedPropertyDict.ContainsKey(property.Label))
                    {
                        cachedPropertyDict[property.Label].AddValue(property.Value);
                    }
                    else
                    {
                        cachedPropertyDict.Add(property.Label, property);
                    }
                }
            }
            this.instanceGlobalIDProperty = ImportInstances[0].GetInstanceProperty(IfcConfigKey.ToKey("GlobalId"), importConfig);

            cachedProperties = cachedPropertyDict.Values.ToList();
            cachedPropertiesHasInstanceInfo = getInstanceProperties;
        }

        private IEnumerable<IExistingComponent> GetSelectableExistingComponents()
        {
            // A lazy query, evaluated again for each Contains call below, so it always reflects
            // the current choices of the other components.
            IEnumerable<int> choosenComponents =
                ImportSystem.ImportComponents.Where(vm => vm != this && vm.ImportOccurrence != null)
                            .Select(vm => vm.ImportOccurrence.Id);
                
            // Offers editable existing components with the same classification code that no other
            // component of this system has already chosen.
            return ImportSystem.ExistingComponents.Where(c => c.ClassificationCode == Classification.Classification 
                                                            && !choosenComponents.Contains(c.Id)
                                                            && c.Editable);
        }
    }
}
