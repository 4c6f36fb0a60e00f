/*
 * Holds an import component configuration: a set of IFC class names stored as one semicolon-joined
 * column, plus instance and type attribute configuration lists that are loaded lazily from rows
 * whose comp_configuration matches this row's id. Observable collections keep the stored state in
 * step with edits. Editing IfcClasses rewrites ifc_classes, and removing an attribute marks it
 * deleted and queues it for the next Save. Save writes this row first, then the attribute rows,
 * then the queued deletions. Clone produces an editable copy whose ContainsInstanceAttribute and
 * ContainsTypeAttribute checks still run against the configuration the copy chain started from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Classes;
using System.Collections.ObjectModel;
using Ifc.Base.IfcClasses;
using Integration.Ifc;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ImportConfiguration
{
	public class TdbImportComponentConfiguration :DbItem
	{
		/// <summary>
		/// These empty collections are replaced on first load. Until then Save and the Contains
		/// checks see them empty.
		/// </summary>
		private ObservableCollection<string> ifcClasses = new ObservableCollection<string>();
		private ObservableCollection<TdbImportComponentAttributeConfiguration> instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
		private ObservableCollection<TdbImportComponentAttributeConfiguration> typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
		/// <summary>
		/// Created on the first removal. It is emptied at the end of Save, and while it holds items
		/// HasConfigurationChanged returns true.
		/// </summary>
		private List<DbItem> deletedAttributes;

		private bool attributeConfigurationsLoaded = false;
		private bool ifcClassesLoaded = false;

		/// <summary>
		/// Set only on clones, always to the first uncloned configuration, so a clone of a clone
		/// keeps the same root.
		/// </summary>
		private TdbImportComponentConfiguration originalConfiguration;

		public TdbImportConfiguration Configuration { get; set; }

		public FieldDataManager FieldManager
		{
			get
			{
				// Configuration must be assigned before this is read.
				return Configuration.ComponentFieldDataManager;
			}
		}

		/// <summary>
		/// When true, the attribute lists start empty instead of being read from the database.
		/// </summary>
		public bool IsRuntimeConfiguration { get; set; }

		public ObservableCollection<string> IfcClasses
		{
			get
			{
				if (!ifcClassesLoaded)
				{
					// For example, "IfcWall;IfcSlab;" gives IfcWall and IfcSlab, because empty
					// entries are dropped.
					string value = GetAttribute("ifc_classes").StrValue;
					this.ifcClasses = new ObservableCollection<string>(value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
					// The handler is subscribed after the collection is filled, so loading does
					// not write the column back.
					this.ifcClasses.CollectionChanged += IfcClasses_CollectionChanged;

					ifcClassesLoaded = true;
				}

				return this.ifcClasses;
			}
		}

		public string Label
		{
			get
			{
				// For example, IfcWall and IfcSlab give the label "IfcWall, IfcSlab".
				return string.Join(", ", this.IfcClasses.ToArray());
			}
		}

		public ObservableCollection<TdbImportComponentAttributeConfiguration> InstanceAttributes
		{
			get
			{
				LoadAttributeConfigurations();
				return this.instanceAttributes;
			}
		}

		public ObservableCollection<TdbImportComponentAttributeConfiguration> TypeAttributes
		{
			get
			{
				LoadAttributeConfigurations();
				return this.typeAttributes;
			}
		}

		public override bool IsEditable
		{
			get
			{
				return true;
			}
		}

		protected override string DbRelationName
		{
			get { return "tdb_ifc_import_component_configuration"; }
		}

		/// <summary>
		/// An IfcTypeObject gets a type attribute; any other object definition gets an instance
		/// attribute.
		/// </summary>
		public TdbImportComponentAttributeConfiguration NewAttributeConfiguration(IfcObjectDefinition ifcObject)
		{
			if (ifcObject is IfcTypeObject)
			{
				return NewTypeAttributeConfiguration();
			}

			return NewInstanceAttributeConfiguration();
		}

		public TdbImportComponentAttributeConfiguration NewInstanceAttributeConfiguration()
		{
			// Reading InstanceAttributes loads the stored rows first, so the new row is added to
			// the loaded list and not to one that a later load would replace.
			TdbImportComponentAttributeConfiguration attrib = new TdbImportComponentAttributeConfigurationBuilder(this.Project, this).CreateNewItem();
			attrib.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Instance;

			this.InstanceAttributes.Add(attrib);
			attrib.ComponentConfiguration = this;

			return attrib;
		}

		public TdbImportComponentAttributeConfiguration NewTypeAttributeConfiguration()
		{
			TdbImportComponentAttributeConfiguration attrib = new TdbImportComponentAttributeConfigurationBuilder(this.Project, this).CreateNewItem();
			attrib.Type = TdbImportComponentAttributeConfiguration.ConfigurationAttributeType.Type;

			this.TypeAttributes.Add(attrib);
			attrib.ComponentConfiguration = this;

			return attrib;
		}

		public override bool Save()
		{
			// This row is saved before its children because each child's Save copies this row's id
			// into its own comp_configuration.
			LoadValue("configuration", Configuration.GetValue("id"));
			bool allSaved = base.Save();

			if (allSaved)
			{
				// The fields are read directly rather than through the properties, so Save never
				// triggers a database load and lists that were never loaded save nothing.
				if (typeAttributes != null)
				{
					foreach (TdbImportComponentAttributeConfiguration attrib in typeAttributes)
					{
						// Calling Save before the && means every child is saved even after an
						// earlier one fails.
						allSaved = attrib.Save() && allSaved;
					}
				}

				if (instanceAttributes != null)
				{
					foreach (TdbImportComponentAttributeConfiguration attrib in instanceAttributes)
					{
						allSaved = attrib.Save() && allSaved;
					}
				}

				if (deletedAttributes != null)
				{
					foreach (DbItem attrib in deletedAttributes)
					{
						allSaved = attrib.Save() && allSaved;
					}
					// The queue is emptied after this single pass, whatever the individual results
					// were.
					deletedAttributes.Clear();
				}
			}
			return allSaved;
		}

		class TdbImportComponentAttributeConfigurationBuilder : DbItemBuilderOld<TdbImportComponentAttributeConfiguration>
		{
			private TdbImportComponentConfiguration configuration;

			internal TdbImportComponentAttributeConfigurationBuilder(ProjectBase project, TdbImportComponentConfiguration configuration)
				: base(project, "tdb_ifc_import_component_attribute_configuration", "ifc_attribute")
			{
				this.configuration = configuration;
			}

			protected override List<Infrastructure.ORM.Attribute.DbAttributeDefinition> BuildAttributes()
			{
				return new List<Infrastructure.ORM.Attribute.DbAttributeDefinition>(new Infrastructure.ORM.Attribute.DbAttributeDefinition[]
				{
					new DbSerialAttributeDefinition("id"),
					new DbValueAttributeDefinition("Configuration".NonTranslated(), "comp_configuration", true, false, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.Integer)),
					new DbValueAttributeDefinition("Type".NonTranslated(), "type", false, false, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("IfcAttribute".NonTranslated(), "ifc_attribute", false, false, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("TdbAttribute".NonTranslated(), "tdb_attribute", false, true, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("FlagNo".NonTranslated(), "flag_no", false, true, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("GroupNo".NonTranslated(), "group_no", false, true, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("GroupElementNo".NonTranslated(), "group_element_no", false, true, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String)),
					new DbValueAttributeDefinition("FieldNo".NonTranslated(), "field_no", false, true, new Infrastructure.AttributeType(Infrastructure.AttributeDataType.String))
				});
			}

			/// <summary>
			/// Links each loaded row to its parent so that the row's ImportAttribute and Save can
			/// reach it.
			/// </summary>
			protected override void AfterLoad(TdbImportComponentAttributeConfiguration onItem)
			{
				onItem.ComponentConfiguration = configuration;
			}
		}

		void IfcClasses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// For example, IfcWall and IfcSlab are stored as "IfcWall;IfcSlab", and the derived
			// Label is announced as changed.
			string serializedValue = string.Empty;
			if (this.ifcClasses != null)
			{
				serializedValue = string.Join(";", this.ifcClasses.ToArray());
			}
			SetValue("ifc_classes", serializedValue);
			OnPropertyChanged("Label");
		}

		public TdbImportComponentConfiguration()
		{

		}

		public TdbImportComponentConfiguration Clone()
		{
			TdbImportComponentConfiguration clone = (TdbImportComponentConfiguration)Clone<TdbImportComponentConfiguration>();
			//the instance and type attributes are already cloned, we do not need to load them from the database
			clone.ifcClassesLoaded = true;
			clone.ifcClasses.CollectionChanged += clone.IfcClasses_CollectionChanged;
			clone.attributeConfigurationsLoaded = true;
			clone.instanceAttributes.CollectionChanged += clone.Attributes_CollectionChanged;
			clone.typeAttributes.CollectionChanged += clone.Attributes_CollectionChanged;

			// The root is kept from the source, so every clone refers back to the same uncloned
			// configuration.
			if (originalConfiguration != null)
			{
				clone.originalConfiguration = this.originalConfiguration;
			}
			else
			{
				clone.originalConfiguration = this;
			}

			// Each Add raises the clone's IfcClasses_CollectionChanged, which writes the clone's
			// own ifc_classes column.
			foreach(string ifcClass in this.IfcClasses)
			{
				clone.IfcClasses.Add(ifcClass);
			}

			foreach (TdbImportComponentAttributeConfiguration attribConfi in this.InstanceAttributes)
			{
				// Each attribute is cloned and re-parented, so the clone's rows save under the
				// clone's id.
				TdbImportComponentAttributeConfiguration attribConfiClone = attribConfi.Clone();
				attribConfiClone.ComponentConfiguration = clone;
				clone.InstanceAttributes.Add(attribConfiClone);
			}

			foreach (TdbImportComponentAttributeConfiguration attribConfi in this.TypeAttributes)
			{
				TdbImportComponentAttributeConfiguration attribConfiClone = attribConfi.Clone();
				attribConfiClone.ComponentConfiguration = clone;
				clone.TypeAttributes.Add(attribConfiClone);
			}
			return clone;
		}

		public bool ContainsInstanceAttribute(string attributeName)
		{
			
			TdbImportComponentConfiguration config;
			// Checks against the root's list, which holds the last saved or loaded state rather
			// than the clone's edits. The field is read directly, so an unloaded root reports
			// false. Unlike the ImportAttribute lookup, this comparison is case-sensitive.
			if (originalConfiguration != null)
			{
				config = originalConfiguration;
			}
			else
			{
				config = this;
			}
			foreach (TdbImportComponentAttributeConfiguration attrib in config.instanceAttributes)
			{
				if (attrib.TdbAttribute == attributeName)
				{
					return true;
				}
			}
			return false;
		}

		public bool ContainsTypeAttribute(string attributeName)
		{
			TdbImportComponentConfiguration config;
			if (originalConfiguration != null)
			{
				config = originalConfiguration;
			}
			else
			{
				config = this;
			}
			// Works the same way as ContainsInstanceAttribute, using the root's type list.
			foreach (TdbImportComponentAttributeConfiguration attrib in config.typeAttributes)
			{
				if (attrib.TdbAttribute == attributeName)
				{
					return true;
				}
			}
			return false;
		}

		public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(IfcObjectDefinition ifcObject, string property)
		{
			if (ifcObject is IfcTypeObject)
			{
				// Exact match on IfcAttribute; the first match wins.
				return this.TypeAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
			}

			return this.InstanceAttributes.FirstOrDefault(attrib => attrib.IfcAttribute == property);
		}

		public TdbImportComponentAttributeConfiguration GetAttributeConfiguration(string ifcPropertyPath)
		{
			// The type list is searched first, so when a path appears in both lists the type entry
			// is returned.
			var t = this.TypeAttributes.FirstOrDefault(ta => ta.IfcAttribute == ifcPropertyPath);
			if (t != null)
			{
				return t;
			}

			var i = this.InstanceAttributes.FirstOrDefault(ia => ia.IfcAttribute == ifcPropertyPath);
			if (i != null)
			{
				return i;
			}

			return null;
		}

		public bool HasConfigurationChanged()
		{
			// Checks this row first, then each attribute, then any pending deletions. Reading the
			// properties loads the attribute lists if they are not yet loaded.
			if (HasChanged)
			{
				return true;
			}

			foreach (TdbImportComponentAttributeConfiguration attrib in this.InstanceAttributes)
			{
				if (attrib.HasChanged)
				{
					return true;
				}
			}

			foreach (TdbImportComponentAttributeConfiguration attrib in this.TypeAttributes)
			{
				if (attrib.HasChanged)
				{
					return true;
				}
			}

			if (deletedAttributes != null && deletedAttributes.Count > 0)
			{
				return true;
			}

			return false;
		}

		public void RemoveAttributeConfiguration(IfcObjectDefinition forIfcObject, TdbImportComponentAttributeConfiguration attributeConfiguration)
		{
			if (forIfcObject is IfcTypeObject)
			{
				// Removing raises Attributes_CollectionChanged, which queues the row for deletion.
				// Passing an object of the wrong kind searches the other list and removes nothing.
				this.TypeAttributes.Remove(attributeConfiguration);
				return;
			}

			this.InstanceAttributes.Remove(attributeConfiguration);
		}

		private void LoadAttributeConfigurations()
		{
			if (!attributeConfigurationsLoaded)
			{
				// The flag is set before loading, so the property reads during the load do not
				// start a second load.
				attributeConfigurationsLoaded = true;
				instanceAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();
				typeAttributes = new ObservableCollection<TdbImportComponentAttributeConfiguration>();

				if (!this.IsRuntimeConfiguration)
				{
					foreach (TdbImportComponentAttributeConfiguration attrib in new TdbImportComponentAttributeConfigurationBuilder(this.Project, this).GetItemsDefaultAttributesByCondition("comp_configuration", "=", GetValue("id")))
					{
						// Every type other than "instance", including an empty one, goes into the
						// type list.
						if (attrib.GetAttribute("type").StrValue == "instance")
						{
							this.instanceAttributes.Add(attrib);
						}
						else
						{
							this.typeAttributes.Add(attrib);
						}
					}
				}

				// The handlers are attached after filling, so the loaded rows are not treated as
				// edits.
				instanceAttributes.CollectionChanged += Attributes_CollectionChanged;
				typeAttributes.CollectionChanged += Attributes_CollectionChanged;
			}
		}

		void Attributes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Only Remove actions are handled. Each removed row is flagged IsDeleted and queued,
			// and the next Save passes it to that row's own Save.
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (DbItem item in e.OldItems)
				{
					item.IsDeleted = true;
					if (deletedAttributes == null)
					{
						deletedAttributes = new List<DbItem>();
					}
					deletedAttributes.Add(item);
				}
			}
		}

		/// <summary>
		/// A null type contributes nothing, so the key then holds instance values only.
		/// </summary>
		internal string GetGroupValue(IfcObject obj, IfcTypeObject type)
		{
			string groupValue = string.Empty;
			// Type values come before instance values. Empty values still leave an empty entry, so
			// each position keeps its property; e.g. values "A" and "B" give "A;B;".
			if (type != null)
			{
				foreach (TdbImportComponentAttributeConfiguration attrib in this.TypeAttributes)
				{
					groupValue += type.GetExPropertyStringValue(attrib.IfcAttribute) + ";";
				}
			}

			foreach (TdbImportComponentAttributeConfiguration attrib in this.InstanceAttributes)
			{
				groupValue += obj.GetExPropertyStringValue(attrib.IfcAttribute) + ";";
			}

			return groupValue;
		}
	}
}
