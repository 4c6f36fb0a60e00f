using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Midafen.IfcImport.Model
{
	/// <summary>
	/// this class represents an ImportComponent, that occurs in the TDB database
	/// to configure the import of a Tekla IFC to a TDB database
	/// </summary>
	public class TdbImportComponentConfiguration
        : DbItem
    {
		#region member
			
        /// <summary>
        /// Collection that contains the IFC Classes where this configuration belongs to
        /// </summary>
        private ObservableCollection<string> ifcClasses;
        /// <summary>
        /// Collection that contains the configuration of the IFC instance attributes
        /// </summary>
        private ObservableCollection<TdbImportComponentAttributeConfiguration> instanceAttributes;
        /// <summary>
        /// Collection that contains the configuration of the IFC type attributes
        /// </summary>
        private ObservableCollection<TdbImportComponentAttributeConfiguration> typeAttributes;

        /// <summary>
        /// Collection that conatins the TdbImportComponentAttributeConfigurations, which
        /// has been deleted
        /// </summary>
        private List<DbItem> deletedAttributes;

        /// <summary>
        /// Flag that indicates, that the AttributeConfigurations has been loaded
        /// </summary>
        private bool attributeConfigurationsLoaded;

        /// <summary>
        /// Flag that indicates, if the TdbIfcClasses has been loaded, which
        /// are represented by this config.
        /// </summary>
        private bool ifcClassesLoaded;

        /// <summary>
        /// this field contains the configuration, where this cloned configuration
        /// belongs.
        /// This is useful for checking if the field will be a user field, which
        /// always will be stored to the original configuration.
        /// </summary>
        private TdbImportComponentConfiguration originalConfiguration;
        #endregion

        #region constructors & methods 
        /// <summary>
        /// Class Constructor
        /// </summary>
        public TdbImportComponentConfiguration()
            : base() 
        {
            ifcClasses = new ObservableCollection<string>();
            instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
            typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
        }

        #endregion

        #region properties

        /// <summary>
        /// gets or sets the configuration, where this component configuration belongs to
        /// (mainly for filling the field manager field, that is used within the new ImportAgent).
        /// </summary>
        public TdbImportConfiguration Configuration { get; set; }

        /// <summary>
        /// gets the field data manager of this component configuration, so that
        /// the IfcImportAgents can use fields from that database.
        /// </summary>
        public FieldDataManager FieldManager
        {
            get
            {
                return Configuration.ComponentFieldDataManager;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this component configuration has been created on
        /// runtime or has it been loaded from the database.
        /// </summary>
        /// <remarks>
        /// The field is required on generation of a runtime configuration, where only the TdbComponentFieldDataManager
        /// behavior is required but not the possibility to open a self.
        /// </remarks>
        public bool IsRuntimeConfiguration { get; set; }

		/// <summary>
		/// Gets the Collection that contains the IFC Classes where this configuration belongs to
		/// </summary>
		/// <value>
		/// <para>type: ObservableCollection<string></para>
		/// </value>
		public ObservableCollection<string> IfcClasses
		{
			get 
			{				
				// The first read replaces the collection created in the constructor; items added
				// to the field before this point are discarded unless the loaded flag was already
				// set, as Clone does.
				if (!ifcClassesLoaded)
				{
					var ifcClassesValue = GetAttribute("ifc_classes").StrValue;
					// The stored value is a semicolon-separated list; empty segments are dropped,
					// so "IfcBeam;;IfcColumn;" yields two entries and an empty string yields an
					// empty collection.
					ifcClasses = new ObservableCollection<string>( ifcClassesValue
                        .Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
					// The handler is attached only after the initial fill, so loading the list
					// from the stored value never writes it back or raises a Label change.
					ifcClasses.CollectionChanged += IfcClasses_CollectionChanged;
					ifcClassesLoaded = true;
				}
				return ifcClasses;
			}
		}
		/// <summary>
		/// Gets the label of  this component configuration
		/// </summary>
		/// <value>
		/// <para>type: string</para>
		/// </value>
		public string Label
		{
			get 
			{				
				

				// Reading IfcClasses here triggers the lazy load, so the label always reflects the
				// stored value, joined with comma and space.
				return String.Join(", ", IfcClasses.ToArray() );
			}
		}

		/// <summary>
		/// Gets the Collection that contains the configuration of the IFC instance attributes
		/// </summary>
		/// <value>
		/// <para>type: ObservableCollection<TdbImportComponentAttributeConfiguration></para>
		/// </value>
		public ObservableCollection<TdbImportComponentAttributeConfiguration> InstanceAttributes
		{
			get 
            {
                // Every read goes through the lazy load, so the collections seen by callers are
                // the ones with the deletion handler attached.
                LoadAttributeConfigurations();
				return instanceAttributes;
			}
		}
		/// <summary>
		/// Gets the Collection that contains the configuration of the IFC type attributes
		/// </summary>
		/// <value>
		/// <para>type: ObservableCollection<TdbImportComponentAttributeConfiguration></para>
		/// </value>
		public ObservableCollection<TdbImportComponentAttributeConfiguration> TypeAttributes
		{
			get 
            {
                LoadAttributeConfigurations();
				return typeAttributes;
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
            get { return "tdb_ifc_import_component_configuration"; }
        }

		#endregion

        #region methods

        #region public methods
        
        #region attribute handling    
        /// <summary>
        /// creates a new attribute configuration (instance or type) for the
        /// given ifc object
        /// </summary>
        /// <param name="ifcObject"></param>
        /// <returns></returns>
        public TdbImportComponentAttributeConfiguration NewAttributeConfiguration(Torvoza.Edm.IfcClasses.IfcObjectDefinition ifcObject)
        {
            // Type objects map to type attributes and every other object definition maps to
            // instance attributes; the same split is used in lookup and removal.
            if (ifcObject is Torvoza.Edm.IfcClasses.IfcTypeObject)
            {
                return NewTypeAttributeConfiguration();
            }
            else
            {
                return NewInstanceAttributeConfiguration();
            }
        }

        /// <summary>
        /// creates a new instance attribute configuration
        /// </summary>
        /// <returns></returns>
        public TdbImportComponentAttributeConfiguration NewInstanceAttributeConfiguration()
        {
            var builder = new TdbImportComponentAttributeConfigurationBuilder(Project, this);
            var newConfig = builder.CreateNewItem();
            newConfig.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Instance;
            // Adding through the property forces the lazy load first, so an existing
            // configuration's stored attributes are read before the new item joins them.
            InstanceAttributes.Add(newConfig);
            // The back reference is set after the add; nothing between the two steps reads it.
            newConfig.ComponentConfiguration = this;
            return newConfig;
        }
        /// <summary>
        /// creates a new type attribute configuration
        /// </summary>
        /// <returns></returns>
        public TdbImportComponentAttributeConfiguration NewTypeAttributeConfiguration()
        {
            var builder = new TdbImportComponentAttributeConfigurationBuilder(Project, this);
            var newConfig = builder.CreateNewItem();
            newConfig.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type;
            // As with instance attributes, the property access loads stored items before the new
            // one is appended.
            TypeAttributes.Add(newConfig);
            newConfig.ComponentConfiguration = this;
            return newConfig;
        }

        #endregion

        #endregion

        #endregion

        #region DbItem Overrides

        /// <summary>
        /// saves the changes to this component configruation.
        /// this also cascades to all values of this component configuration
        /// </summary>
        /// <returns></returns>
        public override bool Save()
        {
            // load dependencies
            LoadValue("configuration", Configuration.GetValue("id"));

            // save self
            bool retVal = base.Save();

            // Children are saved only when the own row was saved, so a failed parent save leaves
            // all attribute rows untouched.
            if (retVal)
            {
                // save type attribute configurations
                if (typeAttributes != null)
                {
                    foreach (var attr in typeAttributes)
                    {
                        // The save call comes before the accumulated flag so that one failure does
                        // not skip saving the remaining items.
                        retVal = attr.Save() && retVal;
                    }
                }

                // save instance attribute configurations
                if (instanceAttributes != null)
                {
                    foreach (var attr in instanceAttributes)
                    {
                        retVal = attr.Save() && retVal;
                    }
                }

                if (deletedAttributes != null)
                {
                    foreach (var attr in deletedAttributes)
                    {
                        // Deleted items carry IsDeleted, set when they left the collection; their
                        // Save is expected to remove the row.
                        retVal = attr.Save() && retVal;
                    }
                    // The list is cleared even when some of these saves failed, so a failed delete
                    // is not retried by a later save.
                    deletedAttributes.Clear();
                }
            }
            return retVal;
        }

		#endregion

        #region methods

        /// <summary>
        /// clones this instance.
        /// as a special behaviour, this also clones the attribute configurations
        /// and the ifc classes.
        /// 
        /// but it NOT clones the database id.
        /// </summary>
        /// <returns></returns>
        public TdbImportComponentConfiguration Clone()
        {
            // clone self
            var clone = (TdbImportComponentConfiguration)Clone<TdbImportComponentConfiguration>();
            // Both flags are set before the collections are filled, so the clone's properties
            // never load rows from the database into it; its id is not cloned and a load would
            // query the wrong key.
            clone.ifcClassesLoaded = true;
            clone.ifcClasses.CollectionChanged += clone.IfcClasses_CollectionChanged;
            clone.attributeConfigurationsLoaded = true;
            clone.instanceAttributes.CollectionChanged += clone.Attributes_CollectionChanged;
            clone.typeAttributes.CollectionChanged += clone.Attributes_CollectionChanged;
            // The original is always the root of a clone chain: cloning a clone points to the same
            // first configuration, not to the intermediate copy.
            if (originalConfiguration != null)
            {
                clone.originalConfiguration = originalConfiguration;
            }
            else
            {
                clone.originalConfiguration = this;
            }
            
            // clone ifc classes
            foreach (string ifcClassName in IfcClasses)
            {
                clone.IfcClasses.Add(ifcClassName);
            }

            // clone instance attribuites
            foreach (var attribConfig in InstanceAttributes)
            {
                var newConfig = attribConfig.Clone();
                // The back reference is reset so each cloned attribute belongs to the clone, not
                // to the source configuration.
                newConfig.ComponentConfiguration = clone;
                clone.InstanceAttributes.Add(newConfig);
            }

            // clone type attributes
            foreach (var attribConfig in TypeAttributes)
            {
                var newConfig = attribConfig.Clone();
                newConfig.ComponentConfiguration = clone;
                clone.TypeAttributes.Add(newConfig);
            }

            return clone;
        }

        /// <summary>
        /// gets a value indicating whether a configurationAttribute exists, which
        /// maps the given ifc attribute to a user tdb field
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public bool ContainsInstanceAttribute(string attributeName)
        {
            // For a clone the lookup runs against the original configuration, so changes made to
            // the clone's own attribute list are not seen here.
            TdbImportComponentConfiguration configToSearch;
            if (originalConfiguration != null)
            {
                configToSearch = originalConfiguration;
            }
            else
            {
                configToSearch = this;
            }
            // The field is read directly, not through the property, so the search set is whatever
            // has already been loaded; on a root configuration that never loaded attributes this
            // is the empty collection from the constructor.
            foreach(var attrConfig in configToSearch.instanceAttributes)
            {
                // The match is on the TDB field name, not the IFC attribute, and is
                // case-sensitive.
                if (attrConfig.TdbAttribute == attributeName)
                {
                    return true;
                }
            }
            return false;
            
        }
        /// <summary>
        /// gets a value indicating whether a configurationAttribute exists, which
        /// maps the given ifc attribute to a user tdb field
        /// </summary>
        /// <param name="attributeName"></param>
        /// <returns></returns>
        public bool ContainsTypeAttribute(string attributeName)
        {
            TdbImportComponentConfiguration configToSearch;
            if (originalConfiguration != null)
            {
                configToSearch = originalConfiguration;
            }
            else
            {
                configToSearch = this;
            }
            // Same rule as for instance attributes: search the root configuration's already loaded
            // type attributes by TDB field name.
            foreach (var attrConfig in configToSearch.typeAttributes)
            {
                if (attrConfig.TdbAttribute == attributeName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// finds the attributeConfiguration for the given object and property
        /// </summary>
        /// <param name="ifcObject">the IfcObject</param>
        /// <param name="property">the attribute to get the configuration for</param>
        /// <returns></returns>
        public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(Torvoza.Edm.IfcClasses.IfcObjectDefinition ifcObject, string property)
        {
            if (ifcObject is Torvoza.Edm.IfcClasses.IfcTypeObject)
            {
                // Returns the first match only; with duplicate IFC attribute entries the later
                // ones are never found here. Null when nothing matches.
                return TypeAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
            }
            else
            {
                return InstanceAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
            }
        }
        /// <summary>
        /// finds the attributeConfiguration for the given ifcPropertyPath
        /// </summary>
        /// <param name="ifcPropertyPath">the attribute to get the configuration for</param>
        /// <returns></returns>
        public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(string ifcPropertyPath)
        {
            // Type attributes take precedence: when both lists map the same path, the type entry
            // is returned.
            return TypeAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == ifcPropertyPath)
                ?? InstanceAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == ifcPropertyPath);
        }

        /// <summary>
        /// check, if this component configuration has been modified since the last 
        /// save.
        /// </summary>
        /// <returns></returns>
        public bool HasConfigurationChanged()
        {
            // The own row is checked first, then each attribute, then pending deletions; the first
            // hit returns true.
            if (HasChanged)
            {
                return true;
            }

            // Going through the properties loads the attributes if they were not loaded yet, so
            // this check can hit the database.
            foreach (var attribConfig in InstanceAttributes)
            {
                if (attribConfig.HasChanged)
                {
                    return true;
                }
            }
            foreach (var attribConfig in TypeAttributes)
            {
                if (attribConfig.HasChanged)
                {
                    return true;
                }
            }

            // A removal alone counts as a change even when no remaining item differs from its
            // stored state.
            if (deletedAttributes != null && deletedAttributes.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// removes the given attributeConfiguration from this component configuration
        /// </summary>
        /// <param name="forIfcObject">the for the configuration is for, this is needed to determine instance and type configurations</param>
        /// <param name="attributeConfiguration">the attribute configuration item to remove to remove</param>
        public void RemoveAttributeConfiguration(Torvoza.Edm.IfcClasses.IfcObjectDefinition forIfcObject, TdbImportComponentAttributeConfiguration attributeConfiguration)
        {
            // The object decides the list; removing from the list that does not hold the item is a
            // no-op and records no deletion.
            if (forIfcObject is Torvoza.Edm.IfcClasses.IfcTypeObject)
            {
                // The collection handler marks the removed item as deleted and queues it for the
                // next Save.
                TypeAttributes.Remove(attributeConfiguration);
            }
            else 
            {
                InstanceAttributes.Remove(attributeConfiguration);
            }
        }

        /// <summary>
        /// gets the group-value for this component configuration.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal string GetGroupValue(Edm.IfcClasses.IfcObject obj, Edm.IfcClasses.IfcTypeObject type)
        {
            // With no attributes the result is the empty string, never null.
            string retVal = string.Empty;
            // Type values come first, then instance values; each value is followed by a semicolon,
            // so type "HEA200" and instance "B1" give "HEA200;B1;".
            if (type != null)
            {
                foreach (var attrib in TypeAttributes)
                {
                    var value = type.GetExPropertyStringValue(attrib.IfcAttribute);
                    // Null and empty values leave an empty entry, so each position keeps its property.
                    retVal += value + ";";
                }
            }
            foreach (var attrib in InstanceAttributes)
            {
                var value = obj.GetExPropertyStringValue(attrib.IfcAttribute);
                retVal += value + ";";
            }
            return retVal;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Lazy load for the attribute configurations
        /// </summary>
        private void LoadAttributeConfigurations()
        {
            if (!attributeConfigurationsLoaded)
            {
                // The flag is set before loading so that any property read during the load does
                // not re-enter this method.
                attributeConfigurationsLoaded = true;

                // The lists are replaced, so any items added to the constructor's collections
                // before the first access are lost.
                instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
                typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();

                // Runtime configurations have no stored rows, so they start with empty lists and
                // never query the database.
                if (!IsRuntimeConfiguration)
                {

                    var builder = new TdbImportComponentAttributeConfigurationBuilder(Project, this);
                    // read configurations
                    var configurations = builder.GetItemsDefaultAttributesByCondition("comp_configuration", "=", GetValue("id"));

                    // sort them
                    foreach (var config in configurations)
                    {
                        // Only the exact string "instance" is an instance attribute; any other or
                        // missing type value is sorted into the type list.
                        if (config.GetAttribute("type").StrValue == "instance")
                        {
                            instanceAttributes.Add(config);
                        }
                        else
                        {
                            typeAttributes.Add(config);
                        }
                    }
                }
                // Handlers are attached after filling so that loading is not recorded as
                // additions, and only removals are tracked.
                instanceAttributes.CollectionChanged += Attributes_CollectionChanged;
                typeAttributes.CollectionChanged += Attributes_CollectionChanged;
            }
        }
        /// <summary>
        /// excutes some work on the ifc_class change:
        /// - updates the data base field to remain data consistency
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IfcClasses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

            // update database field
            string newValues = String.Empty;
            // The stored value is rebuilt from the whole list on each change, e.g.
            // ["IfcBeam","IfcColumn"] becomes "IfcBeam;IfcColumn".
            if (ifcClasses != null)
            {
                newValues = string.Join(";", ifcClasses.ToArray() );
            }
            SetValue("ifc_classes", newValues);
            // Label is derived from the class list, so it is announced after every change.
            OnPropertyChanged("Label");
        }
        /// <summary>
        /// Eventhandler for changes on the attribute collections.
        /// this is mainly used for remembering item deletions.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Attributes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Remove is handled; Replace and Reset drop items without marking them deleted,
            // and their rows stay in the database.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach(var item in e.OldItems)
                {
                    // The cast assumes the collections hold DbItem instances, which the element
                    // type guarantees.
                    var dbItem = (DbItem)item;
                    dbItem.IsDeleted = true;
                    if (deletedAttributes == null)
                    {
                        deletedAttributes = new List<DbItem>();
                    }
                    deletedAttributes.Add(dbItem);
                }
            }
        }

		#endregion
    	
        /// <summary>
        /// DbItemBuilder for TdbImportComponentAttributeConfigurations.
        /// </summary>
		private class TdbImportComponentAttributeConfigurationBuilder : DbItemBuilderSimple<TdbImportComponentAttributeConfiguration>
        {
            #region member
            /// <summary>
            /// the configuration where the DbItems belongs to
            /// </summary>
            private TdbImportComponentConfiguration configuration;

            #endregion

            #region Constructor
            /// <summary>
            /// Class Constructor, which passes the given data to the base class.
            /// </summary>
            /// <param name="project">the DbProject</param>
            /// <param name="configuration">the Configuration, for which the Attributes has been built for</param>
            internal TdbImportComponentAttributeConfigurationBuilder(IProject project, TdbImportComponentConfiguration configuration)
                : base(project, "tdb_ifc_import_component_attribute_configuration", "ifc_attribute")
            {
                // Kept so that AfterLoad can attach every loaded attribute to the configuration
                // that created this builder.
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
                    new DbValueAttributeDefinition("Configuration", "comp_configuration", defaultAttribute:true, readOnly:false, type: new AttributeType( AttributeUnitType.Int)),
                    new DbValueAttributeDefinition("Type", "type", readOnly:false, type: new AttributeType( AttributeUnitType.String)),
                    new DbValueAttributeDefinition("IfcAttribute", "ifc_attribute", readOnly:false, type: new AttributeType( AttributeUnitType.String)),

                    new DbValueAttributeDefinition("TdbAttribute", "tdb_attribute", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                    new DbValueAttributeDefinition("FlagNo", "flag_no", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                    new DbValueAttributeDefinition("GroupNo", "group_no", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                    new DbValueAttributeDefinition("GroupElementNo", "group_element_no", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                    new DbValueAttributeDefinition("FieldNo", "field_no", readOnly:false, type: new AttributeType( AttributeUnitType.String), allowNull: true),
                };
            }

            /// <summary>
            /// does some work after an item has been loaded from the database.
            /// this is used to set the data, which is needed to load ifc_class relations
            /// since this is non-default behaviour of even that this builder is a 
            /// default builder implementation, is also used by this custom build item
            /// </summary>
            /// <param name="onItem"></param>
            protected override void AfterLoad(TdbImportComponentAttributeConfiguration onItem)
            {
                // Sets the back reference on each loaded attribute, since rows from the database
                // carry only the parent id.
                onItem.ComponentConfiguration = configuration;
            }
            #endregion
        }
    }
}
