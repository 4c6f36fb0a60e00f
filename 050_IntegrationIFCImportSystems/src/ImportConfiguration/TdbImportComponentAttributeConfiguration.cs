/*
 * Stores one database row that maps an IFC attribute name to a target, held either as a string
 * attribute id (tdb_attribute) or as four field coordinates (flag_no, group_no, group_element_no,
 * field_no). Setting one target to a non-null value clears the other, so only one target is stored
 * at a time. ImportAttribute resolves lazily from whichever target is stored and caches the result
 * until a target setter resets it; TdbPropertyLabel reads through that cache. Save writes the
 * owning component configuration's id into comp_configuration first, so ComponentConfiguration
 * must be assigned before saving.
 */
using System;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Classes;
using Infrastructure.ORM.Attribute;
using Domain.DynGui;

namespace Integration.IFCImport.Systems.ImportConfiguration
{
	public class TdbImportComponentAttributeConfiguration : DbItem
	{
		public string IfcAttribute
		{
			get
			{
				return GetAttribute("ifc_attribute").StrValue;
			}
			set
			{
				SetValue("ifc_attribute", value);
				OnPropertyChanged("IfcAttribute");
			}
		}

		public string TdbAttribute
		{
			get
			{
				return GetAttribute("tdb_attribute").StrValue;
			}
			set
			{
				// Only a change to a different non-null id drops the cached ImportAttribute so the
				// next read resolves again; setting null leaves the cache as it is.
				if (importAttributeLoaded && TdbAttribute != value && value != null)
				{
					importAttributeLoaded = false;
				}

				SetValue("tdb_attribute", value);

				// A non-null id clears the field coordinates. TdbField's setter clears this column
				// again only for a non-null field, so passing null here does not call back into
				// this setter.
				if (value != null)
				{
					TdbField = null;
				}

				OnPropertyChanged("TdbAttribute");
				OnPropertyChanged("TdbPropertyLabel");
			}
		}

		private bool importAttributeLoaded = false;
		private ImportAttribute importAttribute;
		public ImportAttribute ImportAttribute
		{
			get
			{
				// Resolution runs once per reset. A null result is cached as well, so a failed
				// lookup is not repeated until a setter clears importAttributeLoaded.
				if(!importAttributeLoaded)
				{
					importAttributeLoaded = true;
					importAttribute = null;
					Torvoza.Galtenix.Classes.Project project = (Project)Project;

					// Field coordinates take precedence over the string id. The FieldManager comes
					// from the parent's Configuration.
					if (TdbField != null)
					{
						if (ComponentConfiguration.FieldManager == null)
						{
							throw new ApplicationException("An instance of FieldDataManager should be assigned to import configuration before creating an ImportAttribute");
						}

						importAttribute = new DynamicImportAttribute(TdbField, this.ComponentConfiguration.FieldManager, project);
					}
					else if (!string.IsNullOrEmpty(TdbAttribute))
					{
						// Matches case-insensitively and the first match wins; for example a
						// stored "width" matches an AttributeStringId of "WIDTH".
						foreach (ImportAttribute attrib in ((OldManager)project.TdbManager).ImportAttributesList)
						{
							if (attrib.AttributeStringId.ToUpper() == TdbAttribute.ToUpper())
							{
								importAttribute = attrib;
								break;
							}
						}
					}
				}

				return importAttribute;
			}
			set
			{
				// Assigning the same instance raises no notification and leaves the loaded flag
				// untouched.
				if (importAttribute == value)
				{
					return;
				}

				importAttribute = value;
				// Marking the value as loaded keeps a value assigned by hand, including null from
				// RemoveImportAttribute, from being replaced by a lookup on the next read.
				importAttributeLoaded = true;
				OnPropertyChanged("TdbPropertyLabel");
			}
		}

		public FieldCache TdbField
		{
			get
			{
				// Only flag_no decides whether a field target exists. When it is empty, the other
				// three columns are not read.
				string flagNo = GetAttribute("flag_no").StrValue;
				if (string.IsNullOrEmpty(flagNo))
				{
					return null;
				}

				string groupNo = GetAttribute("group_no").StrValue;
				string groupElementNo = GetAttribute("group_element_no").StrValue;
				string fieldNo = GetAttribute("field_no").StrValue;

                // Every read asks the project's window cache again; the result is not kept here.
                return ((Project)Project).MidafenWindowCache.GetField(flagNo, groupNo, groupElementNo, fieldNo);
            }
			set
			{
				string flagNo;
				string groupNo;
				string groupElementNo;
				string fieldNo;

				// Null clears all four coordinate columns together.
				if (value == null)
				{
					flagNo = null;
					groupNo = null;
					groupElementNo = null;
					fieldNo = null;
				}
				else
				{
					flagNo = value.FlagNo;
					groupNo = value.GroupNo;
					groupElementNo = value.GroupElementNo;
					fieldNo = value.FieldNo;

					if (importAttributeLoaded)
					{
						importAttributeLoaded = false;
					}
				}

				SetValue("flag_no", flagNo);
				SetValue("group_no", groupNo);
				SetValue("group_element_no", groupElementNo);
				SetValue("field_no", fieldNo);

				// This runs after the coordinates are written. The TdbAttribute setter does not
				// clear TdbField when given null, so the two setters do not recurse.
				if (value != null)
				{
					this.TdbAttribute = null;
				}

				OnPropertyChanged("TdbField");
				OnPropertyChanged("TdbPropertyLabel");
			}
		}

		public string TdbPropertyLabel
		{
			get
			{
				ImportAttribute attrib = ImportAttribute;
				if (attrib != null)
				{
					return attrib.Name;
				}

				return string.Empty;
			}
		}

		public ConfigurationAttributeType Type
		{
			get
			{
				// "instance" and "type" map to their members; any other stored text yields
				// Unknown.
				string value = GetValue("type").ToString();
				switch (value)
				{
					case "instance":
						return ConfigurationAttributeType.Instance;
					case "type":
						return ConfigurationAttributeType.Type;
				}
				return ConfigurationAttributeType.Unknown;
			}
			set
			{
				// Unknown is not matched by any case, so assigning it leaves the stored type
				// unchanged.
				switch (value)
				{
					case ConfigurationAttributeType.Instance:
						SetValue("type", "instance");
						break;
					case ConfigurationAttributeType.Type:
						SetValue("type", "type");
						break;
				}
			}
		}

		/// <summary>
		/// Assigned by the builder's AfterLoad or by the parent configuration. ImportAttribute and
		/// Save read it.
		/// </summary>
		internal TdbImportComponentConfiguration ComponentConfiguration { get; set; }

		protected override string DbRelationName
		{
			get { return "tdb_ifc_import_component_attribute_configuration"; }
		}

		public TdbImportComponentAttributeConfiguration Clone()
		{
			TdbImportComponentAttributeConfiguration clone = (TdbImportComponentAttributeConfiguration)Clone<TdbImportComponentAttributeConfiguration>();
			// A resolved attribute, even a null one, is copied so that the clone skips the lookup;
			// otherwise the clone resolves it on its own first read.
			if (importAttributeLoaded)
			{
				clone.ImportAttribute = this.importAttribute;
			}
			return clone;
		}

		public void RemoveImportAttribute()
		{
			this.ImportAttribute = null;
		}

		public override bool Save()
		{
			LoadValue("comp_configuration", ComponentConfiguration.GetValue("id"));
			return base.Save();
		}

		public enum ConfigurationAttributeType
		{
			Unknown,
			Instance,
			Type,
			// The names the attribute configuration editor reads (instance filter: occurrence attributes,
			// type filter: item attributes).
			FILTER_INSTANCE = Instance,
			FILTER_TYPE = Type
		}

		public override bool IsEditable
		{
			get
			{
				return true;
			}
		}
	}
}
