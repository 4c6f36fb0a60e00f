/*
 * Maps attribute definitions on the galteNix side to attribute definitions of an external system.
 * Each link is an element row in external_app_configuration_element, tied to this configuration's
 * id and loaded by a nested builder. BuildAndValidateElements must run before the elements, key
 * and unlinked lists are read. It resolves each element's stored ids against both sides'
 * definitions, collects the definitions that no element links, picks the single Key element and
 * gathers error messages. ReBuild clears the built state so the rows are read again.
 * CreateNewElement, CopyElementsFrom and LoadConfigElements share one lazily created builder.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using Npgsql;
using NpgsqlTypes;
using System;
using Torvoza.Galtenix.Classes;
using Integration.Concepts;

namespace Torvoza.Galtenix.Classes
{
	public class AttributeConfiguration : DbItem
	{
		/// <summary>
		/// Set only by BuildAndValidateElements and read through the guarded properties below.
		/// </summary>
		private IList<AttributeConfigurationElement> configElements;
		private ElementBuilder elementBuilder;
		/// <summary>
		/// Becomes true at the end of BuildAndValidateElements, even when validation failed. Only
		/// ReBuild clears it.
		/// </summary>
		private bool elementsBuild;

		public string Name
		{
			get { return (string) GetValue("name"); }
		}

		public string Type
		{
			get { return (string) GetValue("config_type"); }
		}

		public virtual bool IsAvailableToUsers
		{
			get { return (bool) GetValue("available_to_users"); }
			set
			{
				SetValue("available_to_users", value);
				OnPropertyChanged("IsAvailableToUsers");
			}
		}
		public virtual bool IsDefault
		{
			get { return (bool)GetValue("is_default"); }
			set
			{
				SetValue("is_default", value);
				OnPropertyChanged("IsDefault");
			}
		}
		public bool IsReadOnly { get; set; }

		public IDbAttributeManager GaltenixAttributeManager { get; set; }

		public IList<AttributeConfigurationElement> Elements
		{
			get
			{
				if (!elementsBuild)
					throw new InvalidOperationException("AttributeConfiguration must be built before using it");
				return configElements;
			}
		}

		private List<DbAttributeDefinition> notLinkedGaltenixElements;

		public List<DbAttributeDefinition> NotLinkedGaltenixElements
		{
			get
			{
				if (!elementsBuild)
					throw new InvalidOperationException("AttributeConfiguration must be built before using it");
				return notLinkedGaltenixElements;
			}
		}

		private List<IExternalAttributeDefinition> notLinkedModelElements;

		public List<IExternalAttributeDefinition> NotLinkedModelElements
		{
			get
			{
				if (!elementsBuild)
					throw new InvalidOperationException("AttributeConfiguration must be built before using it");
				return notLinkedModelElements;
			}
		}

		private AttributeConfigurationElement keyConfigElement;

		public AttributeConfigurationElement KeyAttributeDefinition
		{
			get {
				if (!elementsBuild)
					throw new InvalidOperationException("AttributeConfiguration must be built before using it");
				return keyConfigElement;
			}
		}

		/// <summary>
		/// Reads through KeyAttributeDefinition, so it throws before building. After a build that
		/// did not find exactly one key element it throws a NullReferenceException, because
		/// keyConfigElement is null.
		/// </summary>
		public DbAttributeDefinition GaltenixAttributeKeyDefinition
		{
			get { return KeyAttributeDefinition.GaltenixAttributeDefinition; }
		}

		public IExternalAttributeDefinition ExternalAttributeKeyDefinition
		{
			get { return KeyAttributeDefinition.ExternalAttributeDefinition; }
		}

		/// <summary>
		/// Collects each element's galteNix definition, including null for elements whose stored id
		/// was not found. It then adds, through AddUnique, every available definition whose unit
		/// type is ID.
		/// </summary>
		public List<DbAttributeDefinition> AllGaltenixAttributes
		{
			get
			{
				if (!elementsBuild)
					throw new InvalidOperationException("AttributeConfiguration must be built before using it");
				var allAttrs = configElements.Select(e => e.GaltenixAttributeDefinition).ToList();
				var idAttrs = AvailableGaltenixAttributeDefinitions.Where(a => a.AttributeType.UnitType == AttributeUnitType.ID);
				foreach (DbAttributeDefinition idAttr in idAttrs)
				{
					allAttrs.AddUnique(idAttr);
				}
				return allAttrs;
			}
		}

		public string ValidateErrorMsgs { get; private set; }
		public bool IsValid
		{
			// Before building this is false whatever ValidateErrorMsgs holds.
			get { return elementsBuild && string.IsNullOrEmpty(ValidateErrorMsgs); }
		}

		public override bool IsEditable
		{
			get	{ return CSProject.CurrentInstance.CurrentUser.AdmRights == 1;	}
		}

		protected override string DbRelationName
		{
			get { return "external_app_configuration"; }
		}

		protected List<DbAttributeDefinition> AvailableGaltenixAttributeDefinitions
		{
			get { return GaltenixAttributeManager.GetAllAttributeDefinitions(); }
		}

		/// <summary>
		/// Resolves each id through the manager, then appends the key definition if it is not
		/// already present. With ids ["a","b"] and key "k" the result is [a,b,k]; with key "a" it
		/// is [a,b].
		/// </summary>
		public List<DbAttributeDefinition> GetDbAttributesWithKey(string[] attributeIds)
		{
			if (!elementsBuild)
				throw new InvalidOperationException("AttributeConfiguration must be built before using it");
			var result = new List<DbAttributeDefinition>();
			foreach (string attributeId in attributeIds)
			{
				result.Add(GaltenixAttributeManager.GetAttributeDefinition(attributeId));
			}
			if (!result.Contains(GaltenixAttributeKeyDefinition))
				result.Add(GaltenixAttributeKeyDefinition);
			return result;
		}

		public AttributeConfigurationElement CreateNewElement()
		{
			return CreateNewElement(null);
		}

		public AttributeConfigurationElement CreateNewElement(DbAttributeDefinition forGaltenixAttribute)
		{
			if (elementBuilder == null)
				elementBuilder = new ElementBuilder(this);
			AttributeConfigurationElement result;
			// Dynamic attribute kinds need element subclasses that store extra columns. A null
			// argument falls through to a plain element with no galteNix attribute.
			if (forGaltenixAttribute is RfpAttributeDefinition)
			{
				result = elementBuilder.CreateNewSubclassItem<AttributeConfigurationRdsElement>();
			}
			else if (forGaltenixAttribute is ArticleSpecificationAttributeDefinition)
			{
				result = elementBuilder.CreateNewSubclassItem<AttributeConfigurationArticleElement>();
			}
			else
			{
				result = elementBuilder.CreateNewItem();
			}
			// A null argument leaves the definition unset. The setter writes both the id and label
			// columns.
			if (forGaltenixAttribute != null)
			{
				result.GaltenixAttributeDefinition = forGaltenixAttribute;
			}
			return result;
		}

		/// <summary>
		/// Each copy is saved at once. configElements is not updated, so Elements shows the copies
		/// only after ReBuild.
		/// </summary>
		public void CopyElementsFrom(IList<AttributeConfigurationElement> elements)
		{
			if (elementBuilder == null)
				elementBuilder = new ElementBuilder(this);
			foreach (AttributeConfigurationElement element in elements)
			{
				AttributeConfigurationElement newElement = elementBuilder.CopyItem(element);
				newElement.Save();
			}			
		}

		/// <summary>
		/// Dropping the builder makes the next load create a new one, which reads the configuration
		/// id again.
		/// </summary>
		public void ReBuild(IExternalAttributeManager manager)
		{
			elementsBuild = false;
			elementBuilder = null;
			BuildAndValidateElements(manager);
		}

		public void BuildAndValidateElements(IExternalAttributeManager manager)
		{
			// Repeated calls do nothing and keep the earlier messages.
			if (elementsBuild)
				return;
			
			ValidateErrorMsgs = string.Empty;
			List<DbAttributeDefinition> galtenixAttributes = AvailableGaltenixAttributeDefinitions;
			List<IExternalAttributeDefinition> externalAttrs = manager.GetAllExternalAttributeDefinitions();

			configElements = LoadConfigElements(); 

			foreach (AttributeConfigurationElement element in configElements)
			{
				// Set before any lookup, because ExternalAttributeLabel and Validate both read
				// this flag.
				element.ExternalSystemSupportsAttributeCreation = manager.SupportsAttributeCreation;
				// Matches the stored galtenix_attribute_id against StringId. With no match the
				// definition stays null, and Validate reports it later.
				DbAttributeDefinition galtenixAttributeDefinition = galtenixAttributes.Find(
				attr => attr.StringId == element.GetAttribute("galtenix_attribute_id").StrValue);
				if (galtenixAttributeDefinition != null)
				{
					element.GaltenixAttributeDefinition = galtenixAttributeDefinition;
				}
				IExternalAttributeDefinition externalAttributeDefinition = externalAttrs.Find(
				attr => attr.StringId == element.GetAttribute("external_attribute_id").StrValue);
				if (externalAttributeDefinition != null)
				{
					element.ExternalAttributeDefinition = externalAttributeDefinition;
				}
				else
				{
					// What happens to an element whose external definition is missing is left to
					// the manager.
					manager.HandleNotFoundExternalAttribute(element);
				}
			}
			// Keeps the definitions on each side that no element refers to by reference equality.
			// The check scans every element for each definition.
			notLinkedGaltenixElements = galtenixAttributes.Where(attribute =>
				configElements.FirstOrDefault(elem => elem.GaltenixAttributeDefinition == attribute) == null).ToList();
			notLinkedModelElements = externalAttrs.Where(attribute =>
				configElements.FirstOrDefault(elem => elem.ExternalAttributeDefinition == attribute) == null).ToList();

			// Zero Key elements, or two of them, add one error and leave the key null.
			AttributeConfigurationElement[] keyElements = configElements.Where(elem => elem.Direction == AttributeConfigurationElementDirection.Key).ToArray();
			if (keyElements.Count() != 1)
			{
				ValidateErrorMsgs += "ERROR: The configuration must have one and only one key item" + Environment.NewLine;
				keyConfigElement = null;
			}
			else
			{
				keyConfigElement = keyElements.First();
			}

			// One set is shared by every element, so the first element with a given external id
			// claims it and later ones report a duplicate.
			var uniqueNames = new HashSet<string>();
			foreach (AttributeConfigurationElement element in configElements)
			{
				string errMsg;
				if (!element.Validate(uniqueNames, out errMsg))
				{
					ValidateErrorMsgs += errMsg;
				}
			}

			// Set even when errors were found, so the lists can still be read to show a
			// configuration that is not valid.
			elementsBuild = true;
		}

		protected virtual IList<AttributeConfigurationElement> LoadConfigElements()
		{
			if (elementBuilder == null)
				elementBuilder = new ElementBuilder(this);
			return elementBuilder.GetAllItems();
		}

		/// <summary>
		/// Builder that is bound to one configuration id, which it captures when it is constructed.
		/// </summary>
		private class ElementBuilder : DbItemBuilder<AttributeConfigurationElement>
		{
			private readonly int configuration;

			public ElementBuilder(AttributeConfiguration config) : base(config.Project)
			{
				configuration = (int) config.GetValue("id");
			}

			/// <summary>
			/// Columns of an element row under alias conf. The configuration column is a foreign
			/// key to the owning configuration.
			/// </summary>
			protected override List<DbAttributeDefinition> BuildAttributes()
			{
				var attributes = new List<DbAttributeDefinition>
				{
					new DbSerialAttributeDefinition("ID", "conf", "id"),
					new DbValueAttributeDefinition("ConfigurationId", "conf", "configuration", true, false, new AttributeType(AttributeUnitType.ForeignKeyID)),
					new DbValueAttributeDefinition("galteNix attribute id", "conf", "galtenix_attribute_id", false, false, new AttributeType(AttributeUnitType.Text)),
					new DbValueAttributeDefinition("galteNix attribute label", "conf", "galtenix_attribute_label", false, false, new AttributeType(AttributeUnitType.Text)),
					new DbValueAttributeDefinition("External attribute id", "conf", "external_attribute_id", false, false, new AttributeType(AttributeUnitType.Text)),
					new DbValueAttributeDefinition("External attribute label", "conf", "external_attribute_label", false, false, new AttributeType(AttributeUnitType.Text)),
					new DbValueAttributeDefinition("Direction", "conf", "direction", false, false,
						new AttributeType(AttributeUnitType.Integer)),
				};
				return attributes;
			}

			/// <summary>
			/// Every query is limited to rows whose configuration column matches the captured id,
			/// passed as a parameter.
			/// </summary>
			protected override void DoGetItems(IList<AttributeConfigurationElement> listToPopulate, ICollection<DbAttributeDefinition> attributesToLoad, DbFilter filter)
			{
				GetItemsHelper(listToPopulate, attributesToLoad,
					" FROM external_app_configuration_element conf ",
					" WHERE conf.configuration = :configuration",
					filter,
					GetAttributeDefinition("configuration"),
					new NpgsqlParameter("configuration", configuration));
			}

			/// <summary>
			/// New elements get the configuration id loaded, so they belong to this configuration
			/// when saved.
			/// </summary>
			protected override void AfterNewCreated(AttributeConfigurationElement onItem)
			{
				onItem.LoadValue("configuration", configuration);
			}
		}
	}
}
