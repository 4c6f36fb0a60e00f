/*
 * Builds the import preview entry for one component: one or more IFC occurrences that share a
 * type, a proposed component classification and system classification, and the calls that create
 * or update the matching component record. The constructor runs the suggestion step once.
 * GetTFMComponentClassificationSuggestion picks candidate codes from the IFC type or occurrence
 * class, its predefined type, its names and configured properties. One of the two Set_ methods
 * then adds a system code, and the nested ClassificationSuggestion resolves the codes against the
 * project manager's classification table. Import writes quantity, configured attribute values,
 * classification and occurrence GlobalIds, and SetImportStatus must follow it so that a record
 * created in a failed run is dropped again. Property rows for the preview are merged across
 * occurrences and cached until the component moves or the instance-info mode changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.Edm.IfcClasses;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    /// <summary>
    /// Preview node for one component. Several of its overrides return fixed values: level 0, a
    /// right-aligned icon, never expanded and an empty context menu. Change notifications are
    /// raised by property-name strings, so renaming a property also needs the matching string
    /// updated.
    /// </summary>
    public class ComponentViewModel : PreviewElementViewModel
    {
        /// <summary>
        /// Occurrences grouped under this component. The constructor always adds the first one, and
        /// AddInstance appends later ones. Its count drives Label, ImportElementCount and the
        /// quantity written by Import, and index 0 supplies the values in SetValues and the
        /// GlobalID property in RefreshCachedProperties. The same list object is handed out by
        /// ImportInstances.
        /// </summary>
        private readonly List<ComponentInstanceViewModel> instances;

        /// <summary>
        /// Null while the component is new. It holds a record once the user picks an existing
        /// component through the TdbComponent setter, or once Import creates one. Import assigns
        /// this field directly, so that path raises no notifications.
        /// </summary>
        private TdbComponent tdbComponent;

        private bool isIncluded;

        /// <summary>
        /// Merged property rows for the preview, or null when they must be rebuilt. The flag below
        /// records which getInstanceProperties value built them, and instanceGlobalIDProperty is
        /// taken from the first occurrence during the same rebuild.
        /// </summary>
        private List<PropertyViewModel> cachedProperties;
        private bool cachedPropertiesHasInstanceInfo;
        private PropertyViewModel instanceGlobalIDProperty;
        
        /// <summary>
        /// True only between an Import call that created a new record and the following
        /// SetImportStatus call, which reads and clears it.
        /// </summary>
        private bool isImportedInCurrentTransaction = false;

        private TdbComponentClassificationRecord classification;

        /// <summary>
        /// The instance list must exist before AddInstance runs, so the order of the first two
        /// statements matters. Suggestions are computed only when classificationType is null, empty
        /// or the 2009 literal. For any other value, ClassificationSuggestions stays empty and
        /// Classification stays null, so State reports red.
        /// </summary>
        internal ComponentViewModel(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration config, Classes.Project project, string classificationType, SystemAndComponentBuilder logger)
        {
            instances = new List<ComponentInstanceViewModel>();
            AddInstance(ifcType, ifcInstance);
            Project = project;
            ImportConfiguration = config;
            ClassificationSuggestions = new System.Collections.ObjectModel.ObservableCollection<TdbComponentClassificationRecord>();

            IsNotAlreadyImported = true;

            // A null or empty classificationType takes the Set_TFM_SystemClassificationSuggestion
            // path. Only the exact 2009 string selects the 3451_2009 variant.
            if (string.IsNullOrEmpty(classificationType) || classificationType == "TFM 3451:2009")
            {
                var suggestionSet = GetTFMComponentClassificationSuggestion(ifcType, ifcInstance, config, logger);

                // Null means no rule matched this type or occurrence, which leaves no candidates
                // and no system suggestion.
                if (suggestionSet != null)
                {
                    if (classificationType == "TFM 3451:2009")
                    {
                        Set_TFM_3451_2009_SystemClassificationSuggestion(suggestionSet, ifcType, ifcInstance, config, logger);
                    }
                    else 
                    {
                        Set_TFM_SystemClassificationSuggestion(suggestionSet, ifcType, ifcInstance, config, logger);
                    }

                    //Get Component Classifications by Codes
                    ClassificationSuggestions.AddRangeUnique(suggestionSet.GetClassificationRecords(project, logger).Where(r => r != null).ToArray());
                    // Codes that are missing from the classification table come back as null
                    // entries and are filtered out first. If none resolve, Classification stays
                    // null. Assigning through the setter raises ExistingComponents and
                    // Classification notifications.
                    Classification = ClassificationSuggestions.FirstOrDefault();

                    // The Set_ call above writes this value into the suggestion object. It stays
                    // null when none of its branches matched.
                    SystemClassificationSuggestion = suggestionSet.SystemClassificationSuggestion;
                }
            }
        }

        /// <summary>
        /// Carries the candidate component codes together with at most one system code. The codes
        /// getter is private, so GetClassificationRecords is the only reader. The public setter
        /// lets the slab rule narrow the codes after construction.
        /// </summary>
        private class ClassificationSuggestion
        {
            public string[] ClassificationCodes
            {
                private get;
                set;
            }

            public string SystemClassificationSuggestion
            {
                get;
                set;
            }

            public ClassificationSuggestion(string classificationCode)
            {
                ClassificationCodes = new string[] { classificationCode };
            }

            public ClassificationSuggestion(string[] classificationCodes)
            {
                ClassificationCodes = classificationCodes;
            }

            /// <summary>
            /// Returns an array the same length as the codes, with each found record at the index
            /// of its code and null where a code is absent. One build warning is logged per absent
            /// code. For example, codes {"CK", "VD"} with only "CK" loaded give [record, null] and
            /// one warning. A code listed twice yields its record twice.
            /// </summary>
            public TdbComponentClassificationRecord[] GetClassificationRecords(Classes.Project project, SystemAndComponentBuilder logger)
            {
                var tdbManager = (TdbManager) project.TdbManager;
                var records = tdbManager.GetComponentClassificationRecordsHashTable();

                var codes = ClassificationCodes;
                var res = new TdbComponentClassificationRecord[codes.Length];

                for(var i = 0; i < codes.Length; i++)
                {
                    if(records.ContainsKey(codes[i]))
                    {
                        res[i] = (TdbComponentClassificationRecord)records[codes[i]];
                    } else
                    {
                        logger.LogBuildWarning("Unable to get component classification from suggested code: '{0}'. Is the correct classification structure loaded in MIDAFEN?".FormatWith(codes[i]));
                    }
                }

                return res;
            }
        }

        /// <summary>
        /// There is no equality check, so assigning the current value still notifies.
        /// ExistingComponents is raised because the selectable existing components are filtered by
        /// this classification. The TdbComponent setter writes the backing field directly and
        /// raises its own notifications.
        /// </summary>
        public TdbComponentClassificationRecord Classification
        {
            get { return classification; }
            set
            {
                classification = value;
                OnPropertyChanged("ExistingComponents");
                OnPropertyChanged("Classification");
            }
        }

        /// <summary>
        /// The setter is private but not fixed: the TdbComponent setter swaps in a new one-item
        /// collection. That is why it raises a ClassificationSuggestions change itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<TdbComponentClassificationRecord> ClassificationSuggestions
        {
            get;
            private set;
        }

        public override System.Collections.ObjectModel.ObservableCollection<MVVM.ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                // A new empty collection is built on every read, so items added by a caller are
                // lost.
                return new System.Collections.ObjectModel.ObservableCollection<MVVM.ContextMenuItemViewModel>();
            }
        }

        public override ImageSource Icon
        {
            get
            {
                // The icon is fetched again, at size 24, on every read.
                return VOIcons.GetIcon("IDT_COMPONENT", 24).ToImageSource();
            }
        }

        public override int ImportElementCount
        {
            get
            {
                // Counts occurrences, not distinct types, so three grouped occurrences report 3.
                return ImportInstances.Count;
            }
        }

        public List<ComponentInstanceViewModel> ImportInstances
        {
            get
            {
                return instances;
            }
        }

        /// <summary>
        /// The parent system in the preview. ExistingComponents (once a classification is set),
        /// CanChooseExisting (once included and classified), ChooseClassification, Import and
        /// GetSelectableExistingComponents read it without a null check. It is replaced when the
        /// component is moved.
        /// </summary>
        public SystemViewModel ImportSystem
        {
            get;
            set;
        }

        public bool IsExpanded
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Including the component also marks its parent system included, through SetIncluded.
        /// Excluding it does not touch the parent. Both included notifications are raised even when
        /// the value does not change.
        /// </summary>
        public override bool IsIncluded
        {
            get { return isIncluded; }
            set
            {
                isIncluded = value;
                OnPropertyChanged("IsIncluded");
                OnPropertyChanged("IsNotIncluded");
                if (isIncluded && ImportSystem != null)
                    ImportSystem.SetIncluded();
            }
        }

        public override HorizontalAlignment IconHorizontalAlignment
        {
            get
            {
                return HorizontalAlignment.Right;
            }
        }

        /// <summary>
        /// Name and occurrence count, plus the language-table short label and the record number
        /// once a record is attached. For example, Name "Door A" with 3 occurrences and record
        /// number 12 gives "Door A (3) [&lt;short label&gt;: 12]".
        /// </summary>
        public override string Label
        {
            get
            {
                string label = string.Format("{0} ({1})", Name, instances.Count);
                if(tdbComponent != null)
                    label += string.Format(" [{0}: {1}]", Language.Language.GetLang("LANG_MIDAFEN_SHORT"), tdbComponent.Number);
                return label;
            }
        }

        public override int Level
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Already-imported components are white, whatever their suggestions. Otherwise the colour
        /// follows how many classification records resolved: one is green, several orange, none
        /// red. The slab rule with both "CK" and "VD" found gives orange, and ChooseClassification
        /// can move red to green by adding a record.
        /// </summary>
        public SolidColorBrush State
        {
            get
            {
                if(IsAlreadyImported)
                    return Brushes.White;
                else if(ClassificationSuggestions.Count == 1)
                    return Brushes.Green;
                else if(ClassificationSuggestions.Count > 1)
                    return Brushes.Orange;
                else
                    return Brushes.Red;
            }
        }

        /// <summary>
        /// Only the constructor sets this value, copied from the suggestion object. It stays null
        /// when no system rule matched.
        /// </summary>
        public string SystemClassificationSuggestion
        {
            get;
            private set;
        }

        /// <summary>
        /// Setting the same record returns early with no notifications. A non-null record replaces
        /// Name with "number - name", loads its classification into the backing field and narrows
        /// the suggestions to that one record. Setting null only clears IsExisting and keeps name,
        /// classification and suggestions. Sibling components are refreshed afterwards, because the
        /// records other entries have chosen are excluded from each one's selectable list.
        /// </summary>
        public TdbComponent TdbComponent
        {
            get { return tdbComponent; }
            set
            {
                if(tdbComponent == value)
                    return;
                tdbComponent = value;
                IsExisting = value != null;

                if(tdbComponent != null)
                {
                    Name = string.Format("{0} - {1}", tdbComponent.Number, tdbComponent.Name);
                    var manager = ((TdbManager)Project.TdbManager);
                    var records = manager.GetComponentClassificationRecordsHashTable();
                    // The backing field is written directly, so the Classification setter's
                    // ExistingComponents notification is not raised on this path.
                    classification = (TdbComponentClassificationRecord)records[tdbComponent.ClassificationId];
                    ClassificationSuggestions = new System.Collections.ObjectModel.ObservableCollection<TdbComponentClassificationRecord>();
                    ClassificationSuggestions.Add(Classification);
                    OnPropertyChanged("ClassificationSuggestions");
                    OnPropertyChanged("State");
                }

                // Sibling entries in the same system may now gain or lose this record as a
                // selectable choice, so their bindings are refreshed. This entry itself is
                // skipped.
                if (ImportSystem != null && ImportSystem.ImportComponents != null)
                    ImportSystem.ImportComponents.Where(c => c != this).ForEach(c => c.RefreshExisting());

                OnPropertyChanged("Classification");
                OnPropertyChanged("Name");
                OnPropertyChanged("IsExisting");
                OnPropertyChanged("IsNew");
            }
        }

        /// <summary>
        /// Null until a classification is set and the parent system has a system record. Otherwise
        /// it holds a string.Empty item followed by the selectable existing components. Each read
        /// also raises CanChooseExisting, so the enabled state is re-read together with the list.
        /// </summary>
        public CompositeCollection ExistingComponents
        {
            get
            {
                CompositeCollection existingComponents = null;
                if(Classification != null && ImportSystem.TdbSystem != null)
                {
                    var selectableComponents = GetSelectableExistingComponents();
                    existingComponents = new CompositeCollection
                    {
                        string.Empty,
                        new CollectionContainer
                        {
                            Collection = selectableComponents
                        }
                    };
                }
                OnPropertyChanged("CanChooseExisting");
                return existingComponents;
            }
        }

        /// <summary>
        /// The four conditions are evaluated in order and short-circuit. ImportSystem is therefore
        /// only dereferenced for included, classified entries, and the component query runs only if
        /// all three earlier conditions hold. Any stops at the first match.
        /// </summary>
        public override bool CanChooseExisting
        {
            get
            {
                return IsIncluded && Classification != null && ImportSystem.TdbSystem != null && GetSelectableExistingComponents().Any();
            }
        }

        internal TdbImportComponentConfiguration ImportConfiguration
        {
            get;
            set;
        }

        /// <summary>
        /// Called by sibling entries from the TdbComponent setter when the set of already chosen
        /// records changes.
        /// </summary>
        public void RefreshExisting()
        {
            OnPropertyChanged("CanChooseExisting");
            OnPropertyChanged("ExistingComponents");
        }

        /// <summary>
        /// Raises the ImportInstances notification only; the property cache is not touched.
        /// </summary>
        public void RefreshInstanceCount()
        {
            OnPropertyChanged("ImportInstances");
        }

        /// <summary>
        /// The dialog receives the project and the parent system record. A null or empty id means
        /// the dialog was cancelled and nothing changes. A chosen record goes through the
        /// Classification setter, is appended to the suggestions if new, and State is raised only
        /// in that case, because only then can the count change.
        /// </summary>
        public override void ChooseClassification(object param)
        {
            string classificationId = TdbDialogs.ShowTypeDialog(Project, ImportSystem.TdbSystem);
            if(classificationId != null && !classificationId.IsEmpty())
            {
                TdbManager manager = (TdbManager)Project.TdbManager;
                var records = manager.GetComponentClassificationRecordsHashTable();
                this.Classification = (TdbComponentClassificationRecord)records[classificationId];
                if (!ClassificationSuggestions.Contains(this.Classification))
                {
                    ClassificationSuggestions.Add(this.Classification);
                    OnPropertyChanged("State");
                }
                OnPropertyChanged("Classification");
            }
        }

        /// <summary>
        /// Moving to another system can change the attribute configuration, so the cache is dropped
        /// and the next GetProperties call rebuilds with the new configuration. Classification and
        /// suggestions are left as they were.
        /// </summary>
        public void HandleComponentMoved(SystemViewModel newSystemVM, TdbImportComponentConfiguration newImportConfiguration)
        {
            ImportConfiguration = newImportConfiguration;
            ImportSystem = newSystemVM;

            // Invalidate cached properties
            cachedProperties = null;
        }

        /// <summary>
        /// Appends only. It does not clear the property cache and raises no notification;
        /// RefreshInstanceCount is the separate notification call.
        /// </summary>
        internal void AddInstance(IfcTypeObject type, IfcObject o)
        {
            instances.Add(new ComponentInstanceViewModel(o, type));
        }

        /// <summary>
        /// Same as the three-argument overload with alwaysReturnInstanceGlobalIDProperty false.
        /// </summary>
        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties)
        {
            return GetProperties(getInstanceProperties, returnCachedProperties, false);
        }

        /// <summary>
        /// The cache is reused only when it exists, the caller allows it, and it was built with the
        /// same getInstanceProperties value; in all other cases it is rebuilt. When the GlobalID
        /// row is demanded but the cache lacks instance info, a copy with that row appended is
        /// returned and the cache is left unchanged. For example, (false, true, true) over a cache
        /// of N rows built with false returns N+1 rows. Otherwise the cached list object itself is
        /// returned.
        /// </summary>
        internal List<PropertyViewModel> GetProperties(bool getInstanceProperties, bool returnCachedProperties, bool alwaysReturnInstanceGlobalIDProperty)
        {
            if(cachedProperties != null && returnCachedProperties != false)
            {
                if(cachedPropertiesHasInstanceInfo != getInstanceProperties)
                {
                    RefreshCachedProperties(getInstanceProperties);
                }
            }
            else
            {
                RefreshCachedProperties(getInstanceProperties);
            }
            if(alwaysReturnInstanceGlobalIDProperty && !cachedPropertiesHasInstanceInfo)
            {
                var res = new List<PropertyViewModel>(cachedProperties);
                res.Add(instanceGlobalIDProperty);
                return res;
            }
            return cachedProperties;
        }

        /// <summary>
        /// Returns false on failure after logging, and true once values, classification and
        /// GlobalIds are saved. The created or updated counter is incremented before the later save
        /// steps, so a false result can follow an incremented count. A record created here keeps
        /// the transaction flag set, and SetImportStatus(false) discards it.
        /// </summary>
        internal bool Import(MidafenImportLogger logger)
        {
            if(tdbComponent == null)
            {
                TdbSystemLevelItemFactory componentFactory = new TdbSystemLevelItemFactory();

                // The field is assigned directly rather than through the TdbComponent setter, so
                // Name is not rewritten, no notifications fire and no sibling refresh happens
                // here.
                tdbComponent = componentFactory.CreateChildComponent(ImportSystem.TdbSystem, Project, Classification, Name);

                if(tdbComponent == null)
                {
                    logger.LogErr(string.Format("Error creating component: {0} in system: {1}", Name, ImportSystem.TdbSystem.Name));
                    return false;
                }

                logger.NoComponentsImported++;
                isImportedInCurrentTransaction = true;
            }
            else
            {
                logger.NoComponentsUpdated++;
            }

            // Fix quantity/typeUnique here
            if(ImportInstances.Count > 1)
            {
                // Several occurrences become one type-unique record with a count. For example, 3
                // occurrences give IsTypeUnique true and Quantity 3, while a single occurrence
                // gives false and 1.
                tdbComponent.IsTypeUnique = true;
                tdbComponent.Quantity = ImportInstances.Count;
            }
            else
            {
                tdbComponent.IsTypeUnique = false;
                tdbComponent.Quantity = 1;
            }

            // NAME is excluded so that a configured name attribute does not overwrite the name the
            // record was created with. The id is upper-case because SetValues upper-cases
            // attribute ids before comparing.
            if(!SetValues(logger, new List<string>(new[] { "NAME" })))
            {
                return false;
            }
            
            tdbComponent.ClassificationRec = Classification;

            // Every grouped occurrence contributes its GlobalId, not only the first one used for
            // attribute values.
            var instanceGlobalIds = ImportInstances.Select(instance => instance.Instance.GlobalId.ToString()).ToArray();
            if(!tdbComponent.SaveAndUpdateGuids(instanceGlobalIds))
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Acts only when the last Import created a new record. The flag is cleared on success and
        /// on failure alike. On failure the record is detached through the TdbComponent setter,
        /// which sets IsExisting false and notifies, so the next Import creates a record again.
        /// Updates of records that already existed are not touched.
        /// </summary>
        internal void SetImportStatus(bool success)
        {
            if(isImportedInCurrentTransaction)
            {
                isImportedInCurrentTransaction = false;
                if (!success)
                {
                    TdbComponent = null;
                }   
            }
        }

        /// <summary>
        /// Name sources in priority order: the first occurrence with a non-empty configured "Name"
        /// value, then the first non-empty type name, then the first non-empty occurrence name. The
        /// later sources are tried only while Name is still empty, and if all are empty Name keeps
        /// its previous value. For example, occurrence A with only type name "T1" and occurrence B
        /// with configured name "Door 1" give "Door 1".
        /// </summary>
        internal void LoadNameFromInstance()
        {
            ComponentInstanceViewModel firstInstanceWithSpecifiedName = instances.FirstOrDefault(i => !string.IsNullOrEmpty(i.GetTdbProperty("Name", ImportConfiguration)));
            if(firstInstanceWithSpecifiedName != null)
                Name = firstInstanceWithSpecifiedName.GetTdbProperty("Name", ImportConfiguration);
            if(string.IsNullOrEmpty(Name))
            {
                var instancesWithType = instances.Where(i => i.Type != null && !string.IsNullOrEmpty(i.TypeName));
                if (instancesWithType.Count() > 0)
                    Name = instancesWithType.Select(i => i.TypeName).First();
                else
                {
                    var instancesWithInstancename = instances.Where(i => !string.IsNullOrEmpty(i.InstanceName));
                    if (instancesWithInstancename.Count() > 0)
                        Name = instancesWithInstancename.Select(i => i.InstanceName).First();
                }
            }
            OnPropertyChanged("Name");
        }

        /// <summary>
        /// Two separate if-chains are tested in order, then a final transport check. Each branch
        /// returns a suggestion as soon as its class matches, and its order decides which rule
        /// wins. A branch whose switch only breaks, such as a USERDEFINED predefined type, falls
        /// through to the later checks and ends with null when nothing else matches. The second
        /// chain also tests occurrence classes, so some rules fire even without a type.
        /// </summary>
        private ClassificationSuggestion GetTFMComponentClassificationSuggestion(IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            string[] tfmTypes;

            if(ifcType is IfcAlarmType)
            {
                // A missing type name becomes an empty string, which matches none of the keywords
                // and leads to the five-code list.
                var typeName = ifcType.Name != null ? ifcType.Name.ToString().ToUpper() : string.Empty;
                // The "MANUELL" test runs first, so a name containing both it and "RØYK" yields
                // "XS".
                if(typeName.Contains("MANUELL"))
                {
                    return new ClassificationSuggestion("XS");
                }
                if (typeName.Contains("RØYK") || typeName.Contains("GASS"))
                {
                    return new ClassificationSuggestion("RY");
                } else {
                    tfmTypes = new string[]
                    {
                        "RY",
                        "XS",
                        "RZ",
                        "RB",
                        "XH"
                    };

                    return new ClassificationSuggestion(tfmTypes);
                }
            }
            else if(ifcType is IfcCableCarrierFittingType)
            {
                return new ClassificationSuggestion(new string[]{"CR", "KK", "KR"});
            }
            else if(ifcType is IfcCableCarrierSegmentType)
            {
                var Type = ifcType as IfcCableCarrierSegmentType;
                switch(Type.PredefinedType)
                {
                    case IfcCableCarrierSegmentTypeEnum.USERDEFINED:
                    case IfcCableCarrierSegmentTypeEnum.NOTDEFINED:
                        break;
                    case IfcCableCarrierSegmentTypeEnum.CABLELADDERSEGMENT:
                        return new ClassificationSuggestion("CR");
                    case IfcCableCarrierSegmentTypeEnum.CABLETRAYSEGMENT:
                        return new ClassificationSuggestion("KK");
                    case IfcCableCarrierSegmentTypeEnum.CONDUITSEGMENT:
                        return new ClassificationSuggestion("KR");
                }
            }
            else if(ifcType is IfcCableSegmentType)
            {
                return new ClassificationSuggestion(new string[]{"KV", "KW", "KX"});
            }
            else if(ifcType is IfcElectricApplianceType)
            {
                var Type = ifcType as IfcElectricApplianceType;
                switch(Type.PredefinedType)
                {
                    case IfcElectricApplianceTypeEnum.COMPUTER:
                        return new ClassificationSuggestion("OD");
                    case IfcElectricApplianceTypeEnum.DIRECTWATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.DISHWASHER:
                        return new ClassificationSuggestion("GV");
                    case IfcElectricApplianceTypeEnum.ELECTRICCOOKER:
                        return new ClassificationSuggestion("GA");
                    case IfcElectricApplianceTypeEnum.ELECTRICHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.FREEZER:
                        return new ClassificationSuggestion("GF");
                    case IfcElectricApplianceTypeEnum.FRIDGE_FREEZER:
                        return new ClassificationSuggestion("GK");
                    case IfcElectricApplianceTypeEnum.INDIRECTWATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.MICROWAVE:
                        return new ClassificationSuggestion("GM");
                    case IfcElectricApplianceTypeEnum.PRINTER:
                        return new ClassificationSuggestion("UJ");
                    case IfcElectricApplianceTypeEnum.REFRIGERATOR:
                        return new ClassificationSuggestion("GK");
                    case IfcElectricApplianceTypeEnum.RADIANTHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.TELEPHONE:
                        return new ClassificationSuggestion("OT");
                    case IfcElectricApplianceTypeEnum.WASHINGMACHINE:
                        return new ClassificationSuggestion("GV");
                    case IfcElectricApplianceTypeEnum.WATERHEATER:
                        return new ClassificationSuggestion("LH");
                    case IfcElectricApplianceTypeEnum.NOTDEFINED:
                    default:
                        // NOTDEFINED and any unlisted value share this path. Only a name
                        // containing "HØYTTALER" gives a suggestion; otherwise control falls
                        // through to the later checks.
                        if(
                            (
                                (IfcElectricApplianceType)ifcType).Name.ToString().ToUpper().Contains("HØYTTALER")
                            )
                        {
                            return new ClassificationSuggestion("UH");
                        }
                        break;
                    }
            }
            else if(ifcType is IfcElectricFlowStorageDeviceType)
            {
                return new ClassificationSuggestion("NB");
            }
            else if(ifcType is IfcElectricHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }
            else if(ifcType is IfcElectricMotorType)
            {
                return new ClassificationSuggestion("XM");
            }
            else if(ifcType is IfcJunctionBoxType)
            {
                return new ClassificationSuggestion("UX");
            }
            else if(ifcType is IfcLampType)
            {
                return new ClassificationSuggestion("UP");
            }
            else if(ifcType is IfcLightFixtureType)
            {
                return new ClassificationSuggestion("UP");
            }
            else if(ifcType is IfcOutletType)
            {
                var Type = ifcType as IfcOutletType;
                switch(Type.PredefinedType)
                {
                    case IfcOutletTypeEnum.USERDEFINED:
                    case IfcOutletTypeEnum.NOTDEFINED:
                        break;
                    case IfcOutletTypeEnum.AUDIOVISUALOUTLET:
                        return new ClassificationSuggestion(new string[]{"UR", "UY"});
                    case IfcOutletTypeEnum.COMMUNICATIONSOUTLET:
                        return new ClassificationSuggestion(new string[]{"UD", "UT"});
                    case IfcOutletTypeEnum.POWEROUTLET:
                        return new ClassificationSuggestion("UE");
                }
            }
            else if(ifcType is IfcProtectiveDeviceType)
            {
                var Type = ifcType as IfcProtectiveDeviceType;
                switch(Type.PredefinedType)
                {
                    case IfcProtectiveDeviceTypeEnum.FUSEDISCONNECTOR:
                    case IfcProtectiveDeviceTypeEnum.RESIDUALCURRENTCIRCUITBREAKER:
                    case IfcProtectiveDeviceTypeEnum.RESIDUALCURRENTSWITCH:
                    case IfcProtectiveDeviceTypeEnum.VARISTOR:
                    case IfcProtectiveDeviceTypeEnum.USERDEFINED:
                    case IfcProtectiveDeviceTypeEnum.NOTDEFINED:
                        break;
                    case IfcProtectiveDeviceTypeEnum.CIRCUITBREAKER:
                        return new ClassificationSuggestion("XQ");
                    case IfcProtectiveDeviceTypeEnum.EARTHFAILUREDEVICE:
                        return new ClassificationSuggestion("QE");
                }
            }
            else if(ifcType is IfcSwitchingDeviceType)
            {
                return new ClassificationSuggestion("XS");
            }
            else if(ifcType is IfcTransformerType)
            {
                return new ClassificationSuggestion("XT");
            }

            // This begins a new if-chain rather than continuing the else-if above. It is reached
            // when no earlier class matched or when a matched switch broke out without returning.
            if(
            ifcType is IfcDuctSegmentType ||
                ifcType is IfcDuctFittingType
                )
            {
                return new ClassificationSuggestion("KK");
            }
            else if(
                ifcType is IfcDuctSilencerType
                )
            {
                return new ClassificationSuggestion("QL");
            }
            else if(ifcType is IfcPipeSegmentType)
            {
                var Type = ifcType as IfcPipeSegmentType;

                // Both switch arms return "KR", so every pipe segment type gets the same
                // suggestion.
                switch(Type.PredefinedType)
                {
                    case IfcPipeSegmentTypeEnum.RIGIDSEGMENT:
                        return new ClassificationSuggestion("KR");
                    default:
                        return new ClassificationSuggestion("KR");
                }
            }
            else if(ifcType is IfcPipeFittingType)
            {
                return new ClassificationSuggestion("KR");
            }
            else if(ifcType is IfcAirTerminalType)
            {
                var Type = ifcType as IfcAirTerminalType;
                // && binds tighter than ||, so each null check guards only its own side, and a
                // match in either Name or ApplicableOccurrence counts. The first test wins, so
                // text containing both "AVTREKK" and "TILLUFT" yields "SF".
                if(
                    Type.Name != null &&
                    (
                        Type.Name.ToString().ToUpper().Contains("AVTREKK") ||
                        Type.Name.ToString().ToUpper().Contains("FRALUFT")
                    )
                    ||
                    Type.ApplicableOccurrence != null &&
                    (
                        Type.ApplicableOccurrence.ToString().ToUpper().Contains("AVTREKK") ||
                        Type.ApplicableOccurrence.ToString().ToUpper().Contains("FRALUFT")
                    )
                    )
                {
                    // Avkast
                    return new ClassificationSuggestion(new string[]{"SF"});
                }
                else if(
                    Type.Name != null &&
                    Type.Name.ToString().ToUpper().Contains("TILLUFT")
                    ||
                    Type.ApplicableOccurrence != null &&
                    Type.ApplicableOccurrence.ToString().ToUpper().Contains("TILLUFT")
                  )
                {
                    // Tilluft
                    return new ClassificationSuggestion(new string[]{"ST"});
                }
                else
                {
                    // Ukjent retning, sjekk begge
                    return new ClassificationSuggestion(new string[]{"ST", "SF"});
                }
            }
            else if(ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                return new ClassificationSuggestion("AB");
            }
            else if(ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                return new ClassificationSuggestion("AS");
            }
            else if(ifcInstance is IfcCurtainWall)
            {
                return new ClassificationSuggestion("AV");
            }
            else if(ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                // Both door properties are requested together so that they are read from the same
                // object, type or occurrence, depending on where the configuration maps them. A
                // non-empty fire rating is tested first, before the external and name checks.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>(){"Pset_DoorCommon.FireRating", "Pset_DoorCommon.IsExternal"}, importConfiguration, logger);
                if(!string.IsNullOrEmpty(instanceOrType.GetExPropertyStringValue("Pset_DoorCommon.FireRating")))
                {
                    return new ClassificationSuggestion(new string[]{"DB", "DI", "DU"});
                }
                else if(instanceOrType.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || instanceOrType.Name.ToString().ToUpper().Contains("YTTER"))
                {
                    return new ClassificationSuggestion(new string[]{"DU", "DB"});
                }
                else
                {
                    return new ClassificationSuggestion(new string[]{"DI", "DB", "DF", "DU"});
                }
            }
            else if(ifcInstance is IfcPlate || ifcType is IfcPlateType)
            {
                // Only a plate type with the curtain-panel predefined type gets the two-code
                // suggestion. Every other plate gets "AP".
                if(ifcType != null && ((IfcPlateType)ifcType).PredefinedType == IfcPlateTypeEnum.CURTAIN_PANEL)
                {
                    return new ClassificationSuggestion(new string[]{"AG", "DV"});
                }
                else
                {
                    return new ClassificationSuggestion("AP");
                }
            }
            else if(ifcInstance is IfcRailing || ifcType is IfcRailingType)
            {
                return new ClassificationSuggestion(new string[]{"QM", "VM"});
            }
            else if(ifcInstance is IfcSlab || ifcType is IfcSlabType)
            {
                // The default suggestion keeps both codes. It is narrowed to "CK" only for FLOOR
                // or ROOF, by reassigning ClassificationCodes on the already built object.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);

                ClassificationSuggestion suggestion = new ClassificationSuggestion(new string[]{"CK", "VD"});
                // Check for floor
                if(instanceOrType != null)
                {
                    // Reference equality with ifcInstance tells which object the configuration
                    // chose, and the predefined type is read from that object's class.
                    var predefinedType = instanceOrType == ifcInstance ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType;
                    switch(predefinedType)
                    {
                        case IfcSlabTypeEnum.FLOOR:
                        case IfcSlabTypeEnum.ROOF:
                            suggestion.ClassificationCodes = new string[]{"CK"};
                            break;
                        default:
                            break;
                    }
                }
                return suggestion;
            }
            else if(ifcInstance is IfcWall || ifcType is IfcWallType)
            {
                return new ClassificationSuggestion("AV");
            }
            else if(ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                return new ClassificationSuggestion("DV");
            }
            else if(ifcInstance is IfcStair)
            {
                return new ClassificationSuggestion("CT");
            }
            else if(ifcInstance is IfcRoof)
            {
                return new ClassificationSuggestion("AK");
            }
            else if(ifcInstance is IfcFooting)
            {
                return new ClassificationSuggestion("AK");
            }
            else if(ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                // Furnishing gets a long candidate list. With many codes resolved, State shows
                // orange until the user picks one.
                return new ClassificationSuggestion(new string[]{"AK",
                    "FB","FD","FH","FO","FS","FT","FX","GA","GB",
                    "GF","GG","GH","GK","GM","GO","GP","GS",
                    "GV","GX","HB","IK","IS","QZ","UP","VS","XM",
                    "NW", "NX", "NY","NM" /*Sane og våtrom*/});
            }
            else if(ifcInstance is IfcCovering || ifcType is IfcCoveringType)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);
                // Only the listed predefined types return. The default breaks out and ends in null
                // through the final checks.
                var predefinedType = instanceOrType == ifcInstance ? ((IfcCovering)ifcInstance).PredefinedType : ((IfcCoveringType)ifcType).PredefinedType;
                
                switch(predefinedType)
                {
                    case IfcCoveringTypeEnum.CEILING:
                        return new ClassificationSuggestion(new string[]{"EB", "LD", "LH"});
                    case IfcCoveringTypeEnum.FLOORING:
                        return new ClassificationSuggestion(new string[]{"AP", "EB"});
                    case IfcCoveringTypeEnum.CLADDING:
                        return new ClassificationSuggestion(new string[]{"BB", "MM"});
                    case IfcCoveringTypeEnum.ROOFING:
                        return new ClassificationSuggestion("EB");
                    case IfcCoveringTypeEnum.MEMBRANE:
                        return new ClassificationSuggestion(new string[]{"BB", "MM"});
                    default:
                        break;
                }
            }
            else if(ifcType is IfcDamperType)
            {
                var Type = ifcType as IfcDamperType;
                // Among damper predefined types, only BALANCINGDAMPER yields a suggestion; every
                // other value falls through to null.
                switch(Type.PredefinedType)
                {
                    case IfcDamperTypeEnum.BACKDRAFTDAMPER:
                    case IfcDamperTypeEnum.BLASTDAMPER:
                    case IfcDamperTypeEnum.CONTROLDAMPER:
                    case IfcDamperTypeEnum.FIREDAMPER:
                    case IfcDamperTypeEnum.FIRESMOKEDAMPER:
                    case IfcDamperTypeEnum.FUMEHOODEXHAUST:
                    case IfcDamperTypeEnum.GRAVITYDAMPER:
                    case IfcDamperTypeEnum.GRAVITYRELIEFDAMPER:
                    case IfcDamperTypeEnum.RELIEFDAMPER:
                    case IfcDamperTypeEnum.SMOKEDAMPER:
                    case IfcDamperTypeEnum.NOTDEFINED:
                    case IfcDamperTypeEnum.USERDEFINED:
                        break;
                    case IfcDamperTypeEnum.BALANCINGDAMPER:
                        return new ClassificationSuggestion("SR");
                }
            }
            else if(ifcType is IfcValveType)
            {
                return new ClassificationSuggestion(new string[]{"SA", "SB", "SV", "SM"});
            }
            else if(ifcType is IfcSpaceHeaterType)
            {
                return new ClassificationSuggestion("LH");
            }
            else if(ifcType is IfcHeatExchangerType)
            {
                return new ClassificationSuggestion("LV");
            }
            else if(ifcType is IfcChillerType)
            {
                return new ClassificationSuggestion("LK");
            }
            else if(ifcType is IfcTankType)
            {
                var Type = ifcType as IfcTankType;
                // Every path returns: EXPANSION and PRESSUREVESSEL give "NT" alone, and all other
                // values give three codes.
                switch(Type.PredefinedType)
                {
                    case IfcTankTypeEnum.EXPANSION:
                        return new ClassificationSuggestion("NT");
                    case IfcTankTypeEnum.PRESSUREVESSEL:
                        return new ClassificationSuggestion("NT");
                    case IfcTankTypeEnum.PREFORMED:
                    case IfcTankTypeEnum.NOTDEFINED:
                    default:
                        return new ClassificationSuggestion(new string[]{"NT", "NU", "NO"});
                }
            }
            else if(ifcType is IfcPumpType)
            {
                return new ClassificationSuggestion(new string[]{"JP", "JQ"});
            }
            else if(ifcType is IfcUnitaryEquipmentType)
            {
                var Type = ifcType as IfcUnitaryEquipmentType;

                switch(Type.PredefinedType)
                {
                    case IfcUnitaryEquipmentTypeEnum.SPLITSYSTEM:
                    case IfcUnitaryEquipmentTypeEnum.ROOFTOPUNIT:
                    case IfcUnitaryEquipmentTypeEnum.USERDEFINED:
                    case IfcUnitaryEquipmentTypeEnum.NOTDEFINED:
                        break;
                    // Vifteaggregat
                    case IfcUnitaryEquipmentTypeEnum.AIRHANDLER:
                        return new ClassificationSuggestion("IV");
                    case IfcUnitaryEquipmentTypeEnum.AIRCONDITIONINGUNIT:
                        return new ClassificationSuggestion("IK");
                }
            }
            else if(ifcType is IfcSanitaryTerminalType)
            {
                var Type = ifcType as IfcSanitaryTerminalType;

                ClassificationSuggestion suggestion;
                // Unlike the neighbouring switches, unlisted predefined values return null at once
                // instead of falling through.
                switch(Type.PredefinedType)
                {
                    case IfcSanitaryTerminalTypeEnum.BATH:
                        suggestion = new ClassificationSuggestion("NM");
                        break;
                    case IfcSanitaryTerminalTypeEnum.BIDET:
                        suggestion = new ClassificationSuggestion("NM");
                        break;
                    case IfcSanitaryTerminalTypeEnum.CISTERN:
                        suggestion = new ClassificationSuggestion("NU");
                        break;
                    // Dusj
                    case IfcSanitaryTerminalTypeEnum.SHOWER:
                        suggestion = new ClassificationSuggestion("FI");
                        break;
                    case IfcSanitaryTerminalTypeEnum.SINK:
                        suggestion = new ClassificationSuggestion("NY");
                        break;
                    case IfcSanitaryTerminalTypeEnum.SANITARYFOUNTAIN:
                        suggestion = new ClassificationSuggestion("NY");
                        break;
                    case IfcSanitaryTerminalTypeEnum.TOILETPAN:
                        suggestion = new ClassificationSuggestion("NX");
                        break;
                    case IfcSanitaryTerminalTypeEnum.URINAL:
                        suggestion = new ClassificationSuggestion("NX");
                        break;
                    case IfcSanitaryTerminalTypeEnum.WASHHANDBASIN:
                        suggestion = new ClassificationSuggestion("NY");
                        break;
                    case IfcSanitaryTerminalTypeEnum.WCSEAT: // WC-Kar
                        suggestion = new ClassificationSuggestion(new string[]{"NX", "FO"});
                        break;
                    case IfcSanitaryTerminalTypeEnum.USERDEFINED:
                        suggestion = new ClassificationSuggestion(new string[]{"NM", "NU", "NY", "FI", "FO", "NX"});
                        break;
                    case IfcSanitaryTerminalTypeEnum.NOTDEFINED:
                        suggestion = new ClassificationSuggestion(new string[]{"NM", "NU", "NY", "FI", "FO", "NX"});
                        break;
                    default:
                        return null;
                }
                return suggestion;
            }
            else if(ifcType is IfcWasteTerminalType)
            {
                var Type = ifcType as IfcWasteTerminalType;
                ClassificationSuggestion suggestion = null;
                // The suggestion starts as null, so unlisted predefined values return null.
                switch(Type.PredefinedType)
                {
                    case IfcWasteTerminalTypeEnum.FLOORTRAP:
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.FLOORWASTE:
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.GULLYSUMP: //Sluk
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.GULLYTRAP: //Sluk
                        suggestion = new ClassificationSuggestion("KN");
                        break;
                    case IfcWasteTerminalTypeEnum.GREASEINTERCEPTOR:
                        suggestion = new ClassificationSuggestion("MO");
                        break;
                    case IfcWasteTerminalTypeEnum.OILINTERCEPTOR:
                        suggestion = new ClassificationSuggestion("MO");
                        break;
                    case IfcWasteTerminalTypeEnum.PETROLINTERCEPTOR:
                        suggestion = new ClassificationSuggestion("MO");
                        break;
                    case IfcWasteTerminalTypeEnum.ROOFDRAIN:
                        suggestion = new ClassificationSuggestion("KQ");
                        break;
                    default:
                        break;
                }
                return suggestion;
            }
            else if(ifcType is IfcFilterType)
            {
                var Type = ifcType as IfcFilterType;

                // Predefined values not listed fall through to the later checks and end as null.
                switch(Type.PredefinedType)
                {
                    // Luftfilter flate/pose
                    case IfcFilterTypeEnum.AIRPARTICLEFILTER:
                        return new ClassificationSuggestion(new string[]{"MF", "MM", "MA"});
                    case IfcFilterTypeEnum.WATERFILTER:
                        return new ClassificationSuggestion(new string[]{"MV", "MA", "MG"});
                    case IfcFilterTypeEnum.NOTDEFINED:
                        return new ClassificationSuggestion(new string[]{"MF", "MM", "MA", "MG", "MB", "MC", "MT", "MU", "MV", "MX"});
                }
            }
            else if(ifcType is IfcFireSuppressionTerminalType)
            {
                var Type = ifcType as IfcFireSuppressionTerminalType;

                // SPRINKLER and NOTDEFINED share one code, while the listed inlet, hydrant and
                // hose values fall through.
                switch(Type.PredefinedType)
                {
                    case IfcFireSuppressionTerminalTypeEnum.BREECHINGINLET: //brannpostinntak
                    case IfcFireSuppressionTerminalTypeEnum.FIREHYDRANT:
                    case IfcFireSuppressionTerminalTypeEnum.HOSEREEL: //Slange
                        break;
                    case IfcFireSuppressionTerminalTypeEnum.SPRINKLER:
                    case IfcFireSuppressionTerminalTypeEnum.NOTDEFINED:
                        return new ClassificationSuggestion("UZ");

                }
            }
            else if(ifcType is IfcFlowMeterType)
            {
                var Type = ifcType as IfcFlowMeterType;
                switch(Type.PredefinedType)
                {
                    case IfcFlowMeterTypeEnum.USERDEFINED:
                    case IfcFlowMeterTypeEnum.NOTDEFINED:
                        break;
                    case IfcFlowMeterTypeEnum.ELECTRICMETER:
                        return new ClassificationSuggestion("OE");
                    case IfcFlowMeterTypeEnum.FLOWMETER:
                        return new ClassificationSuggestion("RF");
                    case IfcFlowMeterTypeEnum.WATERMETER:
                        return new ClassificationSuggestion("RF");

                }
            }

            // The last check, reached only when nothing above returned. Any other class ends in
            // null.
            if(ifcType is IfcTransportElementType)
                return new ClassificationSuggestion("KH");
            return null;
        }

        /// <summary>
        /// Single-property form; it wraps the name in a one-item list.
        /// </summary>
        private IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, string propertyValueToGet, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            return GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>(){propertyValueToGet}, importConfiguration, logger);
        }

        /// <summary>
        /// Decides whether the named properties should be read from the IFC type or the occurrence,
        /// based on where the import configuration maps them. instanceNameInfo only feeds the
        /// warnings; for example, a door style with a door occurrence gives "IfcDoorStyle or
        /// IfcDoor". Warnings are suppressed for runtime configurations. If FireRating maps to the
        /// type and IsExternal to the occurrence, the mix triggers a warning and the type is
        /// returned.
        /// </summary>
        private IfcObjectDefinition GetTypeOrInstanceBasedOnConfig(IfcTypeObject ifcType, IfcObject ifcInstance, IList<string> propertyValuesToGet, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            bool continueSearch = true;
            List<TdbImportComponentAttributeConfiguration> attributeConfigurations = new List<TdbImportComponentAttributeConfiguration>();
            string instanceNameInfo = string.Empty;
            if(ifcType != null)
            {
                instanceNameInfo += ifcType.ClassName;
            }
            if(ifcType != null && ifcInstance != null)
            {
                instanceNameInfo += " or ";
            }
            if(ifcInstance != null)
            {
                instanceNameInfo += ifcInstance.ClassName;
            }

            // The loop does not stop at the first unmapped property, so each one missing from the
            // configuration gets its own warning.
            foreach(var p in propertyValuesToGet)
            {
                var attribute = importConfiguration.GetAttributeConfiguration(p);
                if(attribute == null)
                {
                    continueSearch = false;
                    if(!importConfiguration.IsRuntimeConfiguration)
                    {
                        logger.LogBuildWarning("Property '{0}' must be part of configuration for '{1}' in order to classify correct.".FormatWith(p, instanceNameInfo));
                    }
                } else
                {
                    attributeConfigurations.Add(attribute);
                }
            }

            // The mixed-source check needs at least two mapped properties. A single mapped
            // property can never conflict.
            if(attributeConfigurations.Count > 1)
            {
                var firstType = attributeConfigurations[0].Type;
                if(attributeConfigurations.Any(a => a.Type != firstType))
                {
                    if(!importConfiguration.IsRuntimeConfiguration)
                    {
                        logger.LogBuildWarning("All required propertes '{0}' must be part of configuration for either '{1}' in order to classify correct.".FormatWith(string.Join(", ", propertyValuesToGet), instanceNameInfo));
                    }
                    continueSearch = false;
                }
            }

            // When the search was abandoned, or all requested properties are mapped to the type
            // (also when the property list is empty, because All is then true), the type is
            // returned if there is one, and otherwise the instance. In every other case the
            // instance is returned.
            if(!continueSearch || attributeConfigurations.All(a => a.Type == TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type))
            {
                return ifcType != null ? (IfcObjectDefinition)ifcType : (IfcObjectDefinition)ifcInstance;
            }
            return ifcInstance;
        }

        /// <summary>
        /// Used when no classification type was given. It is a single else-if chain, so the first
        /// matching class sets the system code and later rules are skipped. Some branches set
        /// nothing: a plate type that is not a curtain panel, or a slab predefined type other than
        /// FLOOR, ROOF or BASESLAB. The value then stays null.
        /// </summary>
        private void Set_TFM_SystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            #region Belysning
            if(ifcType is IfcLampType)
            {
                res.SystemClassificationSuggestion = "442";
            }
            else if(ifcType is IfcLightFixtureType)
            {
                res.SystemClassificationSuggestion = "442";
            }

            #endregion

            #region Byggkonstruksjon

            else if(ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                res.SystemClassificationSuggestion = "223";
            }
            else if(ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                res.SystemClassificationSuggestion = "222";
            }
            else if(ifcInstance is IfcCurtainWall)
            {
                // The type is passed as null, so the helper can only return the occurrence,
                // whatever the configuration says.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "232";
                }
                else
                {
                    res.SystemClassificationSuggestion = "292";
                }
            }
            else if(ifcType is IfcPlateType)
            {
                var typePlate = ifcType as IfcPlateType;
                if(typePlate.PredefinedType == IfcPlateTypeEnum.CURTAIN_PANEL)
                {
                    res.SystemClassificationSuggestion = "233";
                }
            }
            else if(ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                // Mirrors the door rule in GetTFMComponentClassificationSuggestion. A non-empty
                // fire rating gives the same code as an ordinary interior door, and only an
                // external flag or "YTTER" in the name gives the other one.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>(){"Pset_DoorCommon.FireRating", "Pset_DoorCommon.IsExternal"}, importConfiguration, logger);
                if(!string.IsNullOrEmpty(instanceOrType.GetExPropertyStringValue("Pset_DoorCommon.FireRating")))
                {
                    res.SystemClassificationSuggestion = "294";
                }
                else if(instanceOrType.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || instanceOrType.Name.ToString().ToUpper().Contains("YTTER"))
                {
                    res.SystemClassificationSuggestion = "235";
                }
                else
                {
                    res.SystemClassificationSuggestion = "294";
                }
            }
            else if(ifcInstance is IfcSlab || ifcType is IfcSlabType)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);
                // This cast assumes the selected object's class matches the slab branch taken.
                var predefinedType = instanceOrType == ifcInstance ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType;
                switch(predefinedType)
                {
                    case IfcSlabTypeEnum.FLOOR:
                    case IfcSlabTypeEnum.ROOF:
                        res.SystemClassificationSuggestion = "225";
                        break;
                    case IfcSlabTypeEnum.BASESLAB:
                        res.SystemClassificationSuggestion = "213";
                        break;
                    default:
                        break;
                }
            }
            else if(ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                // Anything not flagged external, including a value missing from the configuration,
                // takes the second code.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WallCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_WallCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "232";
                }
                else
                {
                    res.SystemClassificationSuggestion = "292";
                }
            }
            else if(ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_WindowCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "233";
                }
                else
                {
                    res.SystemClassificationSuggestion = "293";
                }
            }
            else if(ifcInstance is IfcStair)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_StairCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_StairCommon.IsExternal"))
                {
                    res.SystemClassificationSuggestion = "237";
                }
                else
                {
                    res.SystemClassificationSuggestion = "297";
                }
            }
            else if(ifcInstance is IfcFooting)
            {
                res.SystemClassificationSuggestion = "214";
            }

            #endregion

            #region Særinnredninger
            else if(ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                res.SystemClassificationSuggestion = "286";
            }
            #endregion

            #region Sanitær
            else if(ifcType is IfcSanitaryTerminalType)
            {
                res.SystemClassificationSuggestion = "318";
            }
            #endregion

            #region Transport og tilbehør
            else if(ifcType is IfcTransportElementType)
            {
                // Predefined types other than the three listed leave the system code unset.
                var Type = ifcType as IfcTransportElementType;
                switch(Type.PredefinedType)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        res.SystemClassificationSuggestion = "621";
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "633";
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "633";
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Used for the 2009 classification type. Each rule returns once it has run, so the first
        /// matching class decides even when its switch sets nothing. Compared with the other
        /// variant, doors ignore fire rating, walls also consider load bearing, slabs add LANDING,
        /// and furnishing, covering and roof occurrences get their own rules. The order matters:
        /// coverings are checked after transport, and roofs last.
        /// </summary>
        private void Set_TFM_3451_2009_SystemClassificationSuggestion(ClassificationSuggestion res, IfcTypeObject ifcType, IfcObject ifcInstance, TdbImportComponentConfiguration importConfiguration, SystemAndComponentBuilder logger)
        {
            #region Belysning
            if(ifcType is IfcLampType || ifcType is IfcLightFixtureType)
            {
                res.SystemClassificationSuggestion = "442";
                return;
            }
            #endregion

            #region Bygningskonstruksjoner

            if(ifcInstance is IfcBeam || ifcType is IfcBeamType)
            {
                res.SystemClassificationSuggestion = "223";
                return;
            }
            if(ifcType is IfcColumnType || ifcInstance is IfcColumn)
            {
                res.SystemClassificationSuggestion = "222";
                return;
            }
            if(ifcInstance is IfcCurtainWall)
            {
                // With a null type the helper always returns the occurrence.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_CurtainWallCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_CurtainWallCommon.IsExternal"))
                {
                    // Utvendige vegger
                    res.SystemClassificationSuggestion = "233";
                }
                else
                {
                    // Innvendige vegger
                    res.SystemClassificationSuggestion = "243";
                }

                return;
            }
            if(ifcInstance is IfcDoor || ifcType is IfcDoorStyle)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_DoorCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_DoorCommon.IsExternal") || instanceOrType.Name.ToString().ToUpper().Contains("YTTER"))
                {
                    // Utvendige dører
                    res.SystemClassificationSuggestion = "234";
                    return;
                }
                else
                {
                    // Innvendige dører
                    res.SystemClassificationSuggestion = "244";
                    return;
                }
            }
            if(ifcInstance is IfcSlab || ifcType is IfcSlabType)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);

                var predefinedType = instanceOrType == ifcInstance ? ((IfcSlab)ifcInstance).PredefinedType : ((IfcSlabType)ifcType).PredefinedType;
                switch(predefinedType)
                {
                    case IfcSlabTypeEnum.FLOOR:
                        res.SystemClassificationSuggestion = "251";
                        break;
                    case IfcSlabTypeEnum.ROOF:
                        res.SystemClassificationSuggestion = "261";
                        break;
                    case IfcSlabTypeEnum.LANDING:
                        res.SystemClassificationSuggestion = "281";
                        break;
                    case IfcSlabTypeEnum.BASESLAB:
                        res.SystemClassificationSuggestion = "252";
                        break;
                    default:
                        break;
                }
                return;
            }
            if(ifcInstance is IfcWall || ifcType is IfcWallType || ifcInstance is IfcWallStandardCase)
            {
                // Both wall properties must map to the same side, type or occurrence, or the
                // helper warns and falls back to the type. The two flags combine into four codes;
                // for example, external and not load-bearing gives "232".
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, new List<string>(){"Pset_WallCommon.IsExternal", "Pset_WallCommon.LoadBearing"}, importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_WallCommon.IsExternal"))
                {
                    if(instanceOrType.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing"))
                    {
                        // Bærende yttervegger
                        res.SystemClassificationSuggestion = "231";
                    }
                    else
                    {
                        // Ikke bærende yttervegger
                        res.SystemClassificationSuggestion = "232";
                    }
                }
                else
                {
                    if(instanceOrType.GetExPropertyBoolValue("Pset_WallCommon.LoadBearing"))
                    {
                        // Bærende innervegger
                        res.SystemClassificationSuggestion = "241";
                    }
                    else
                    {
                        // Ikke bærende innervegger
                        res.SystemClassificationSuggestion = "242";
                    }
                }
                return;
            }
            if(ifcInstance is IfcWindow || ifcType is IfcWindowStyle)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Pset_WindowCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_WindowCommon.IsExternal"))
                {
                    // Utvendige vinduer
                    res.SystemClassificationSuggestion = "234";
                    return;
                }
                else
                {
                    // Innvendige vinduer
                    res.SystemClassificationSuggestion = "244";
                    return;
                }
            }
            if(ifcInstance is IfcStair)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(null, ifcInstance, "Pset_StairCommon.IsExternal", importConfiguration, logger);
                if(instanceOrType.GetExPropertyBoolValue("Pset_StairCommon.IsExternal"))
                {
                    // Utvendige trapper
                    res.SystemClassificationSuggestion = "282";
                    return;
                }
                else
                {
                    // Innvendige trapper
                    res.SystemClassificationSuggestion = "281";
                    return;
                }
            }
            if(ifcInstance is IfcFooting)
            {
                res.SystemClassificationSuggestion = "216";
                return;
            }
            #endregion

            #region Særisolasjoner, særvarer og særinnretninger
            if(ifcType is IfcFurnitureType || ifcType is IfcFurnishingElementType || ifcInstance is IfcFurnishingElement)
            {
                // Name tests run on a lower-cased name in a fixed order, and the first hit
                // returns. "kitchen oven" matches "oven" before "kitchen" and gets "272". A
                // missing name becomes empty, so only the property-set tests and the final
                // fallback can apply.
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "Name", importConfiguration, logger);

                var name = instanceOrType.Name != null ? instanceOrType.Name.ToString().ToLower() : string.Empty;
                if(name.Contains("fire") || name.Contains("oven"))
                {
                    // Kjøkkeninnretninger og kjøkkentilbehør
                    res.SystemClassificationSuggestion = "272";
                    return;
                }
                if(name.Contains("kitchen"))
                {
                    // Integrerte elektrisk utstyr
                    res.SystemClassificationSuggestion = "273";
                    return;
                }
                if(name.Contains("bath") || name.Contains("bathroom") || name.Contains("toilet") || name.Contains("wc") || name.Contains("hcwc") || name.Contains("shower") || name.Contains("toalett") || name.Contains("dusj") || name.Contains("baderom"))
                {
                    // Udstyr til bad og toalett
                    res.SystemClassificationSuggestion = "274";
                    return;
                }
                // Property-set tests come after all name tests except the sign test, so a bathroom
                // chair gets "274", not "276".
                if(instanceOrType.HasPropertySet("Pset_FurnitureTypeFileCabinet"))
                {
                    // Reoler og hyller
                    res.SystemClassificationSuggestion = "275";
                    return;
                }
                if(instanceOrType.HasPropertySet("Pset_FurnitureTypeChair") || instanceOrType.HasPropertySet("Pset_FurnitureTypeDesk") || instanceOrType.HasPropertySet("Pset_FurnitureTypeTable"))
                {
                    // Møbler
                    res.SystemClassificationSuggestion = "276";
                    return;
                }
                if(name.Contains("sign") || name.Contains("skilt"))
                {
                    // Skilt
                    res.SystemClassificationSuggestion = "277";
                    return;
                }
                // Øvrige særinnretninger
                res.SystemClassificationSuggestion = "279";
                return;
            }
            #endregion

            #region Sanitærapparater og -utstyr
            if(ifcType is IfcSanitaryTerminalType)
            {
                res.SystemClassificationSuggestion = "310";
                return;
            }
            #endregion

            #region Transportanlegg
            if(ifcType is IfcTransportElementType)
            {
                var Type = ifcType as IfcTransportElementType;
                // Unlisted transport predefined types return with no system code set.
                switch(Type.PredefinedType)
                {
                    case IfcTransportElementTypeEnum.ELEVATOR:
                        // Heisanlegg med heisetilsyn
                        res.SystemClassificationSuggestion = "621";
                        break;
                    case IfcTransportElementTypeEnum.ESCALATOR:
                        res.SystemClassificationSuggestion = "622";
                        break;
                    case IfcTransportElementTypeEnum.MOVINGWALKWAY:
                        res.SystemClassificationSuggestion = "623";
                        break;
                }
                return;
            }
            #endregion

            #region Overflatebehandlinger
            if(ifcInstance is IfcCovering || ifcType is IfcCoveringType)
            {
                var instanceOrType = GetTypeOrInstanceBasedOnConfig(ifcType, ifcInstance, "PredefinedType", importConfiguration, logger);
                var predefinedType = instanceOrType == ifcInstance ? ((IfcCovering)ifcInstance).PredefinedType : ((IfcCoveringType)ifcType).PredefinedType;
                // Only CEILING and FLOORING set a code; every other covering returns with none.
                switch(predefinedType)
                {
                    case IfcCoveringTypeEnum.CEILING:
                        res.SystemClassificationSuggestion = "257";
                        break;
                    case IfcCoveringTypeEnum.FLOORING:
                        res.SystemClassificationSuggestion = "255";
                        break;
                    default:
                        break;
                }
                return;
            }
            #endregion
            #region Tak
            if(ifcInstance is IfcRoof)
            {
                res.SystemClassificationSuggestion = "261";
                return;
            }
            #endregion
        }

        /// <summary>
        /// Merges every occurrence's property rows into one row per label. The first occurrence's
        /// row object is kept and values from later occurrences are added to it; for example, two
        /// doors with Width 900 and 1000 give one Width row holding both values. The GlobalID row
        /// is taken from occurrence 0, which assumes the list is not empty.
        /// </summary>
        private void RefreshCachedProperties(bool getInstanceProperties)
        {
            var configuration = ImportConfiguration;
            var propertiesByLabel = new Dictionary<string, PropertyViewModel>();

            foreach(var instance in ImportInstances)
            {
                var instanceProperties = instance.GetProperties(configuration, getInstanceProperties);
                foreach(var property in instanceProperties)
                {
                    if(propertiesByLabel.ContainsKey(property.Label))
                    {
                        propertiesByLabel[property.Label].AddValue(property.Value);
                    }
                    else
                    {
                        propertiesByLabel.Add(property.Label, property);
                    }
                }
            }

            instanceGlobalIDProperty = ImportInstances[0].GetInstanceProperty("GlobalID", configuration);
            cachedProperties = propertiesByLabel.Values.ToList();
            // Recorded so that GetProperties can tell whether a later request with the other mode
            // needs a rebuild.
            cachedPropertiesHasInstanceInfo = getInstanceProperties;
        }

        private bool SetValues(MidafenImportLogger logger, List<string> exludeAttribs)
        {
            // The field manager is pointed at this record first, so the imports below and the
            // final save act on it.
            ImportConfiguration.FieldManager.Item = tdbComponent;

            // Values come from the first occurrence only, so other grouped occurrences contribute
            // only their count and GlobalIds. An attribute with no import target, or whose
            // upper-cased id is in the exclusion list, is skipped. The logger is attached to each
            // import attribute before it writes.
            foreach(var attribute in ImportConfiguration.InstanceAttributes)
            {
                if(attribute.ImportAttribute != null && !exludeAttribs.Contains(attribute.ImportAttribute.AttributeStringId.ToUpper()))
                {
                    ExProperty property = instances[0].Instance.GetExProperty(attribute.IfcAttribute);
                    attribute.ImportAttribute.Logger = logger;
                    attribute.ImportAttribute.ImportDataValue(tdbComponent, property.Value, property.UnitType, property.UnitName, property.UnitPrefix);
                }
            }

            // Type attributes are applied only when the first occurrence has a type, and they run
            // after occurrence attributes, so a target written by both ends with the type value.
            if(instances[0].Type != null)
            {
                foreach(var attribute in ImportConfiguration.TypeAttributes)
                {
                    if(attribute.ImportAttribute != null && !exludeAttribs.Contains(attribute.ImportAttribute.AttributeStringId.ToUpper()))
                    {
                        ExProperty property = instances[0].Type.GetExProperty(attribute.IfcAttribute);
                        attribute.ImportAttribute.Logger = logger;
                        attribute.ImportAttribute.ImportDataValue(tdbComponent, property.Value, property.UnitType, property.UnitName, property.UnitPrefix);
                    }
                }
            }

            var saveResult = ImportConfiguration.FieldManager.SaveOptimized();
            // Only SaveResult.Error counts as failure; any other result is treated as success.
            return saveResult != SaveResult.Error;
        }

        /// <summary>
        /// Lists existing components of the parent system that share the current classification and
        /// are editable, minus records already chosen by sibling entries. The record chosen by this
        /// entry stays in its own list. Both queries are deferred, so each enumeration re-reads the
        /// siblings' choices. Classification and ImportSystem must both be non-null here.
        /// </summary>
        private IEnumerable<TdbComponent> GetSelectableExistingComponents()
        {
            var choosenComponents = ImportSystem.ImportComponents
                .Where(vm => vm != this && vm.TdbComponent != null)
                .Select(vm => vm.TdbComponent.ID);

            return ImportSystem.ExistingComponents
                .Where(c => c.ClassificationId == Classification.Classification && !choosenComponents.Contains(c.ID) && c.Editable);
        }
    }
}
