/*
 * A stored IFC import configuration, identified by name and domain, that owns a list of component
 * configurations. The components are loaded from the database on first access and linked back to
 * this parent. Removals from the list are recorded and saved as deletions. Save writes the
 * configuration itself, then its components, then the recorded deletions.
 * GetComponentConfiguration picks the component for an IFC type or instance by class name, or
 * creates one at runtime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Ifc.Base.IfcClasses;
using Infrastructure.ORM.Attribute;
using Infrastructure;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ImportConfiguration
{
    public class TdbImportConfiguration : DbItem
    {
        #region Fields
        /// <summary>
        /// Created on first access through ComponentFieldDataManager unless a value is set first.
        /// </summary>
        private TdbComponentFieldDataManager tdbComponentFieldDataManager;
        /// <summary>
        /// Replaced by the database rows on first access of ComponentConfigurations, unless
        /// componentConfigurationsLoaded is already true.
        /// </summary>
        private ObservableCollection<TdbImportComponentConfiguration> componentConfigurations;
        /// <summary>
        /// Created on the first removal. It holds removed components flagged IsDeleted until Save
        /// writes them and clears the list.
        /// </summary>
        private List<DbItem> deletedItems;
        /// <summary>
        /// Set to true before the database query runs, so a later access never reloads or replaces
        /// the collection.
        /// </summary>
        private bool componentConfigurationsLoaded;
        #endregion

        #region Constructors
        /// <summary>
        /// This empty collection has no change handler, so nothing removed from it is recorded as
        /// deleted.
        /// </summary>
        public TdbImportConfiguration()
        {
            componentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>();
        }
        #endregion

        #region Events
        public event EventHandler ConfigurationChangedEvent;
        #endregion

        #region Properties

        /// <summary>
        /// Label is built from Name and Domain, so changing either also raises a change for Label.
        /// </summary>
        public string Name
        {
            get { return GetAttribute("name").StrValue; }
            set
            {
                SetValue("name", value);
                OnPropertyChanged("Label");
            }
        }

        public string Domain
        {
            get { return GetAttribute("domain").StrValue; }
            set
            {
                SetValue("domain", value);
                OnPropertyChanged("Label");
            }
        }

        public ObservableCollection<TdbImportComponentConfiguration> ComponentConfigurations
        {
            get
            {
                if (!componentConfigurationsLoaded)
                {
                    componentConfigurationsLoaded = true;

                    // Loads the component rows whose "configuration" column equals this item's
                    // "id" value.
                    var configurations = new TdbImportComponentConfigurationBuilder(Project, this).GetItemsDefaultAttributesByCondition(
                        "configuration", "=", GetValue("id"));
                    componentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>(configurations);
                    // The handler is attached after the collection is filled, so only later
                    // removals count as deletions.
                    componentConfigurations.CollectionChanged += ComponentConfigurations_CollectionChanged;

                }
                return componentConfigurations;
            }
        }

        public TdbComponentFieldDataManager ComponentFieldDataManager
        {
            // Created on first access and reused; Project must be a
            // Torvoza.Galtenix.Classes.Project or the cast throws.
            get { return tdbComponentFieldDataManager ?? (tdbComponentFieldDataManager = new TdbComponentFieldDataManager((Torvoza.Galtenix.Classes.Project)Project)); }
            set { tdbComponentFieldDataManager = value; }
        }

        /// <summary>
        /// For example, Domain "HVAC" and Name "Default" give "HVAC: Default".
        /// </summary>
        public string Label
        {
            get
            {
                return string.Format("{0}: {1}", Domain, Name);
            }
        }

        public override bool IsEditable
        {
            get { return true; }
        }

        protected override string DbRelationName
        {
            get { return "tdb_ifc_import_configuration"; }
        }
        #endregion

        #region Public methods

        public TdbImportConfiguration Clone()
        {
            var clone = (TdbImportConfiguration)this.Clone<TdbImportConfiguration>();
            // Marking the clone as loaded stops its getter from querying the database and
            // replacing the copies added below; removals from its collection are tracked.
            clone.componentConfigurationsLoaded = true;
            clone.componentConfigurations.CollectionChanged += clone.ComponentConfigurations_CollectionChanged;
            foreach (var cc in ComponentConfigurations)
            {
                var clientConfig = cc.Clone();
                clientConfig.Configuration = clone;
                clone.ComponentConfigurations.Add(clientConfig);
            }
            return clone;
        }

        /// <summary>
        /// The type's class name is tried first, then the instance's. For example, an IfcDoorStyle
        /// with no component configuration but an IfcDoor instance that has one returns the IfcDoor
        /// configuration. forInstance must not be null whenever forType is null or has no match,
        /// since its ClassName is read.
        /// </summary>
        public TdbImportComponentConfiguration GetComponentConfiguration(IfcTypeObject forType, global::Ifc.Base.IfcClasses.IfcObject forInstance)
        {
            TdbImportComponentConfiguration componentConfig = null;
            if (forType != null)
            {
                componentConfig = ComponentConfigurations.FirstOrDefault(
                    (TdbImportComponentConfiguration config) => config.IfcClasses.Any((className) => className == forType.ClassName)
                );
            }
            if (componentConfig == null)
            {
                componentConfig = ComponentConfigurations.FirstOrDefault(
                    (TdbImportComponentConfiguration config) => config.IfcClasses.Any((className) => className == forInstance.ClassName)
                );
            }
            // The fallback is created through NewComponentConfiguration, which adds it to
            // ComponentConfigurations. Later lookups for the same class name therefore find it
            // instead of creating another.
            if (componentConfig == null)
            {
                componentConfig = NewComponentConfiguration();
                componentConfig.IsRuntimeConfiguration = true;
                if (forType != null)
                {
                    componentConfig.IfcClasses.Add(forType.ClassName);
                    var attConfig = componentConfig.NewTypeAttributeConfiguration();
                    attConfig.IfcAttribute = "Name";
                    attConfig.TdbAttribute = "Name";
                }
                else
                {
                    componentConfig.IfcClasses.Add(forInstance.ClassName);
                    var attConfig = componentConfig.NewInstanceAttributeConfiguration();
                    attConfig.IfcAttribute = "Name";
                    attConfig.TdbAttribute = "Name";
                }
            }
            return componentConfig;
        }

        /// <summary>
        /// Reports a change when this item changed, when any loaded component changed, or when
        /// removals are waiting to be saved.
        /// </summary>
        public bool HasConfigurationChanged()
        {
            if (HasChanged)
            {
                return true;
            }

            // Components that were never loaded cannot hold edits, so they are not loaded just to
            // be checked; this keeps the close prompt from querying every configuration.
            if (componentConfigurationsLoaded)
            {
                foreach (var item in componentConfigurations)
                {
                    if (item.HasConfigurationChanged())
                    {
                        return true;
                    }
                }
            }
            if (deletedItems != null && deletedItems.Count > 0)
            {
                return true;
            }

            return false;
        }

        public TdbImportComponentConfiguration NewComponentConfiguration()
        {
            // The builder is given this configuration, so the new item is linked to it through
            // AfterLoad-style wiring.
            var newComponentConfiguration =
                new TdbImportComponentConfigurationBuilder(Project, this).CreateNewItem();

            // Adding to ComponentConfigurations first triggers the lazy load, so the new item
            // joins the loaded rows instead of being replaced by them.
            ComponentConfigurations.Add(newComponentConfiguration);
            newComponentConfiguration.Configuration = this;
            return newComponentConfiguration;
        }

        public override bool Save()
        {
            // Components and deletions are saved only if this item's own save succeeds.
            var result = base.Save();
            if (result)
            {
                if (componentConfigurations != null)
                {
                    foreach (var item in componentConfigurations)
                    {
                        // "&=" does not short-circuit, so every item is saved even after one
                        // fails, and the result is true only if all succeed.
                        result &= item.Save();
                    }
                }
                if (deletedItems != null)
                {
                    foreach (var item in deletedItems)
                    {
                        result &= item.Save();
                    }
                    // The list is cleared after the deletion saves are attempted, whatever their
                    // results.
                    deletedItems.Clear();
                }
            }
            return result;
        }
        #endregion

        #region Protected methods

        protected void OnConfigurationChangedEvent(EventArgs e)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation.
            EventHandler handler = ConfigurationChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Event handling
        private void ComponentConfigurations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove actions are recorded. Items leaving through Replace or Reset are not
            // marked as deleted.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (deletedItems == null)
                {
                    deletedItems = new List<DbItem>();
                }
                foreach (DbItem oldItem in e.OldItems)
                {
                    oldItem.IsDeleted = true;
                    deletedItems.Add(oldItem);
                }
            }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Lets other code in the same assembly raise ConfigurationChangedEvent.
        /// </summary>
        internal void ConfigurationChanged()
        {
            OnConfigurationChangedEvent(new EventArgs());
        }
        #endregion

        #region Builders
        /// <summary>
        /// Reads and creates rows of "tdb_ifc_import_component_configuration", with a serial id, an
        /// integer "configuration" column holding the parent's id, and an "ifc_classes" string
        /// column.
        /// </summary>
        private sealed class TdbImportComponentConfigurationBuilder : DbItemBuilderOld<TdbImportComponentConfiguration>
        {
            private TdbImportConfiguration configuration;

            internal TdbImportComponentConfigurationBuilder(ProjectBase project, TdbImportConfiguration configuration)
                : base(project, "tdb_ifc_import_component_configuration", "ifc_classes")
            {
                this.configuration = configuration;
            }

            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                return new List<DbAttributeDefinition>()
                {
                    new DbSerialAttributeDefinition("id"),
                    new DbValueAttributeDefinition("Configuration".NonTranslated(),
                        "configuration", true, false, new AttributeType(AttributeDataType.Integer)),
                    new DbValueAttributeDefinition("IfcClasses".NonTranslated(),
                        "ifc_classes", false, true, new AttributeType(AttributeDataType.String))
                };
            }

            protected override void AfterLoad(TdbImportComponentConfiguration onItem)
            {
                // Every loaded component gets its Configuration reference set to the parent that
                // built the query.
                onItem.Configuration = configuration;
            }
        }
        #endregion
    }
}
