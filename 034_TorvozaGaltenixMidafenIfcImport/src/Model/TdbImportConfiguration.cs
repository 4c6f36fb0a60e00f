using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using System.Collections.Specialized;


namespace Torvoza.Galtenix.Midafen.IfcImport.Model
{
    /// <summary>
    /// this class represents an import configuration, that occurs in the TDB database
    /// to configure the import of a Tekla IFC to a TDB database
    /// </summary>
	public class TdbImportConfiguration
        : DbItem
    {
        #region member

        /// <summary>
        /// Collection that contains the component configurations, which
        /// belongs to this Import configuration
        /// </summary>
        ObservableCollection<TdbImportComponentConfiguration> componentConfigurations;

        /// <summary>
        /// Collection that collects all deleted DbItems, so to remember a save, when
        /// something has to be really deleted.
        /// </summary>
        private List<DbItem> deletedItems;

        /// <summary>
        /// flag that indicates if the ComponentConfigurations has already been loaded.
        /// </summary>
        private bool componentConfigurationsLoaded;

        /// <summary>
        /// this field represents a field data manager, which is used to retrieve all field items
        /// for ImportComponentConfigurations.
        /// this manager can be used, because this entitiy will not open an ImportComponent in Edit mode.
        /// </summary>
        private TdbComponentFieldDataManager tdbComponentFieldDataManager;

        #endregion        

        #region constructors & methods  
        /// <summary>
        /// Class Constructor
        /// </summary>
        public TdbImportConfiguration()
            : base() 
        {
            componentConfigurations = new ObservableCollection<TdbImportComponentConfiguration>();
        }

        #endregion 
        #region properties

        /// <summary>
        /// Gets or Sets the name of this configuration
        /// </summary>
        /// <value>
        /// <para>type: string</para>
        /// </value>
        public string Name
		{
			get 
			{				
				return GetAttribute("name").StrValue;
			}
			set 
			{				
				SetValue("name", value);
                OnPropertyChanged("Label");
			}
		}
		/// <summary>
		/// gets the domain on which this configuration is valid. null, if
		/// it is valid for all domains
		/// </summary>
		/// <value>
		/// <para>type: string</para>
		/// </value>
		public string Domain
		{
			get 
			{				
				return GetAttribute("domain").StrValue;
			}
			set 
			{				
				SetValue("domain", value);
                OnPropertyChanged("Label");
			}
		}

		/// <summary>
		/// Gets the Collection that contains the component configurations, which
		/// belongs to this Import configuration
		/// </summary>
		/// <value>
		/// <para>type: <see cref="TdbImportComponentConfiguration"/></para>
		/// </value>
		public IList<TdbImportComponentConfiguration> ComponentConfigurations
		{
			get 
            {
                
				if (!componentConfigurationsLoaded)
				{
                    // The flag is set before querying so a property read during the load does not
                    // start a second load.
                    componentConfigurationsLoaded = true;
                    var builder = new TdbImportComponentConfigurationBuilder(Project, this);
                    // Rows are selected by this configuration's id column "configuration"; for an
                    // unsaved clone this would not find its items, which is why Clone sets the
                    // flag first.
                    var componentConfigs = builder.GetItemsDefaultAttributesByCondition("configuration", "=", GetValue("id"));
                    // This replaces the constructor's collection; items added before the first
                    // access are lost.
                    componentConfigurations =
                        new ObservableCollection<TdbImportComponentConfiguration>(componentConfigs);
                    // The handler is attached after filling, so loaded items are not treated as
                    // changes; only removals are tracked.
                    componentConfigurations.CollectionChanged += ComponentConfigurations_CollectionChanged;
					
				}
				return componentConfigurations;
			}
		}

        /// <summary>
        /// gets the field data manager which is used to retrieve all field items
        /// for ImportComponentConfigurations.
        /// </summary>
        public TdbComponentFieldDataManager ComponentFieldDataManager
        {
            get
            {
                // Created lazily on first use and then shared by all component configurations of
                // this import configuration through their FieldManager.
                return tdbComponentFieldDataManager ??
                    (tdbComponentFieldDataManager = new TdbComponentFieldDataManager((Project)Project));
            }
            set
            {
                tdbComponentFieldDataManager = value;
            }
        }
        /// <summary>
        /// gets the label of this configuration
        /// </summary>
        /// <value>
        /// <para>type: string</para>
        /// </value>
        public string Label
        {
            get
            {
                // With Domain null the label starts with ": ", e.g. ": Default".
                return string.Format("{0}: {1}", Domain, Name);
            }
        }

        /// <summary>
        /// gets a value indicating whether this configuration is in an edit state
        /// </summary>
        public override bool IsEditable
        {
            get { return true; }
        }

        /// <summary>
        /// gets the table name where the data from the db is saved to.
        /// </summary>
        protected override string DbRelationName
        {
            get { return "tdb_ifc_import_configuration"; }
        }
        #endregion

        #region methods
        #region public methods
        
        /// <summary>
        /// clones this configuration.
        /// as a special behaviour, this also clones the component configurations.
        /// 
        /// but it does NOT clone the db id.
        /// </summary>
        /// <returns></returns>
        public TdbImportConfiguration Clone()
        {
            // clone self
            TdbImportConfiguration clone = (TdbImportConfiguration)Clone<TdbImportConfiguration>();
            // Set before filling the clone so it never loads rows by its uncloned id and holds
            // only the copied components.
            clone.componentConfigurationsLoaded = true;
            clone.componentConfigurations.CollectionChanged += clone.ComponentConfigurations_CollectionChanged;

            // clone componentConfigs
            foreach (var configuration in ComponentConfigurations)
            {
                var newConfiguration = configuration.Clone();
                // The copied component now points at the cloned import configuration so its Save
                // writes the clone's id.
                newConfiguration.Configuration = clone;
                clone.ComponentConfigurations.Add(newConfiguration);
            }
            return clone;
        }

        /// <summary>
        /// gets the TdbImportComponentConfiguration for the give ifc-entities, all which
        /// the configuration is used.
        /// </summary>
        /// <remarks>
        /// if no ImportComponent exists, which is tagged for the object, a new ImportComponent
        /// will be created AT RUNTIME (it's not loaded from the database and not saved to the database)
        /// this behaviour is used to give back a standard import configuration, which maps the name of each
        /// object to the according field.
        /// </remarks>
        /// <param name="forType">gets or sets the IfcType of the object to load the import component configuration for</param>
        /// <param name="forInstance">gets or sets the IfcInstance of the object to load the import component configuration for</param>
        /// <returns> a <see cref="TdbImportComponentConfiguration"/> that handles the import of the given IfcObject</returns>
        public TdbImportComponentConfiguration GetComponentConfiguration(Edm.IfcClasses.IfcTypeObject forType, Edm.IfcClasses.IfcObject forInstance)
        {
            TdbImportComponentConfiguration retVal = null;

            if (forType != null)
            {
                // A match on the type's class wins over a match on the instance's class; among
                // several matches the first in list order is used.
                retVal = ComponentConfigurations.FirstOrDefault(config =>
                    config.IfcClasses.Any(className => className == forType.ClassName));
            }

            if (retVal == null)
            {
                // forInstance must not be null here when no type match was found.
                retVal = ComponentConfigurations.FirstOrDefault(config =>
                    config.IfcClasses.Any(className => className == forInstance.ClassName));
            }
            if (retVal == null)
            {
                // The fallback is added to ComponentConfigurations, so it stays in the list and is
                // saved with the next Save even though it is marked runtime.
                retVal = NewComponentConfiguration();
                // The runtime flag is set after creation but before any attribute access, so the
                // lazy load skips the database for this item.
                retVal.IsRuntimeConfiguration = true;
                if (forType != null)
                {
                    // Only the type's class is registered when a type is present, so later lookups
                    // for the same type reuse this configuration.
                    retVal.IfcClasses.Add(forType.ClassName);
                    var typeAttributeName = retVal.NewTypeAttributeConfiguration();
                    // The fallback maps only the IFC Name attribute onto the TDB Name field.
                    typeAttributeName.IfcAttribute = "Name";
                    typeAttributeName.TdbAttribute = "Name";
                }
                else
                {
                    retVal.IfcClasses.Add(forInstance.ClassName);
                    var instanceAttributeName = retVal.NewInstanceAttributeConfiguration();
                    instanceAttributeName.IfcAttribute = "Name";
                    instanceAttributeName.TdbAttribute = "Name";
                }
            }

            return retVal;
        }

        /// <summary>
        /// check, if this import configuration has been changed since the
        /// last save operation.
        /// </summary>
        /// <returns></returns>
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
                foreach (var componentConfiguration in componentConfigurations)
                {
                    if (componentConfiguration.HasConfigurationChanged())
                    {
                        return true;
                    }
                }
            }

            // Pending removals count as a change even if nothing else differs.
            if (deletedItems != null && deletedItems.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// creates a new component configuration
        /// </summary>
        /// <returns></returns>
        public TdbImportComponentConfiguration NewComponentConfiguration()
        {
            var builder = new TdbImportComponentConfigurationBuilder(Project, this);
            var newConfig = builder.CreateNewItem();
            // Added through the property so stored components are loaded first; the back reference
            // is set right after.
            ComponentConfigurations.Add(newConfig);
            newConfig.Configuration = this;
            return newConfig;
        }

        /// <summary>
        /// saves the changes to this import configuration.
        /// this also cascades to all values of this component configuration
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {

            // save self
            bool retVal = base.Save();

            // Component rows are saved only when this row was saved, so their parent key exists.
            if (retVal)
            {
                // save componentConfigs
                if (componentConfigurations != null)
                {
                    foreach (var compConfig in componentConfigurations)
                    {
                        // Each component save runs even after an earlier failure; the result is
                        // true only if all succeed.
                        retVal = compConfig.Save() && retVal;
                    }
                }

                if (deletedItems != null)
                {
                    foreach (var item in deletedItems)
                    {
                        // Removed components carry IsDeleted, so their Save is expected to remove
                        // the row; their own attribute rows are not visited here.
                        retVal = item.Save() && retVal;
                    }
                    // Cleared regardless of success, so failed deletions are not retried.
                    deletedItems.Clear();
                }
            }
            
            return retVal;
        }

		#endregion

        #region internal methods

        /// <summary>
        /// called by sub items. indicates that a sub item, that this configuration has changed
        /// </summary>
        internal void ConfigurationChanged()
        {
            OnConfigurationChangedEvent(new EventArgs());
        }
		#endregion

        #region events

        /// <summary>
        /// gets / sets the event the occurs, when some kind of the configuration has changed.
        /// </summary>
        public event EventHandler ConfigurationChangedEvent;
        /// <summary>
        /// fires the configuration changed event
        /// </summary>
        /// <param name="e"></param>
        protected void OnConfigurationChangedEvent(EventArgs e)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot make it null
            // between the check and the call.
            var handler = ConfigurationChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion
        #region private methods

        /// <summary>
        /// handles the remove operation on the componentConfigurations, so that
        /// the userdata in the database table is still valid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ComponentConfigurations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove is tracked; Replace and Reset drop items without queuing their deletion.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (deletedItems == null)
                {
                    deletedItems = new List<DbItem>();
                }
                foreach (var old in e.OldItems)
                {
                    var item = (DbItem)old;
                    item.IsDeleted = true;
                    deletedItems.Add(item);
                }
            }
        }
        #endregion
        #endregion
        

        /// <summary>
        /// DbItemBuilder for ImportComponentConfigurations.
        /// </summary>
		private class TdbImportComponentConfigurationBuilder : DbItemBuilderSimple<TdbImportComponentConfiguration>
        {
            #region member
            /// <summary>
            /// the configuration where the DbItems belongs to
            /// </summary>
            private TdbImportConfiguration configuration;
            
            #endregion

            #region Constructor
            /// <summary>
            /// Class Constructor, which passes the given data to the base class.
            /// </summary>
            /// <param name="project">the DbProject</param>
            /// <param name="configuration">the Configuration, for which the Attributes has been built for</param>
            internal TdbImportComponentConfigurationBuilder(IProject project, TdbImportConfiguration configuration)
                : base(project, "tdb_ifc_import_component_configuration", "ifc_classes")
            {
                this.configuration = configuration;
            }
            #endregion

            #region overrides

            /// <summary>
            /// creates the different DbAttributeDefinition for the DbRows, which
            /// have been retrieved by this builder.
            /// </summary>
            /// <returns>a List of DbValueAttributeDefinition for the Data</returns>
            protected override List<DbAttributeDefinition> BuildAttributes()
            {
                return new List<DbAttributeDefinition>{
                    new DbSerialAttributeDefinition("id"),
                    new DbValueAttributeDefinition("Configuration", "configuration", defaultAttribute:true, readOnly:false, type: new AttributeType( AttributeUnitType.Int)),

                    new DbValueAttributeDefinition("IfcClasses", "ifc_classes", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                };
            }

            /// <summary>
            /// does some work after an item has been loaded from the database.
            /// this is used to set the data, which is needed to load ifc_class relations
            /// since this is non-default behaviour of even that this builder is a 
            /// default builder implementation, is also used by this custom build item
            /// </summary>
            /// <param name="onItem"></param>
            protected override void AfterLoad(TdbImportComponentConfiguration onItem)
            {
                // Every loaded component gets its parent set here, which FieldManager and Save
                // rely on.
                onItem.Configuration = configuration;
            }
            #endregion
        }
	}
}
