/*
 * One link row between a galteNix attribute definition and an external attribute definition, with
 * a Direction read from the stored direction column. Setting either definition writes its StringId
 * and a "Group: Label" text into the row's columns. The label properties fall back to the stored
 * label with an ERROR note, or a "will be created" note when the external system can create
 * attributes. Validate checks that the definitions exist, that the direction does not write into a
 * read-only attribute, and that the external id is unique across a set shared by all elements.
 * Subclasses add four extra columns for dynamic attributes, and article elements use their own
 * relation.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using System;
using Torvoza.Galtenix.Classes;
using Integration.Concepts;

namespace Torvoza.Galtenix.Classes
{
	public class AttributeConfigurationElement : DbItem
	{
		private DbAttributeDefinition galtenixAttributeDef;
		private IExternalAttributeDefinition externalAttributeDef;


		/// <summary>
		/// Returns the external_attribute_id value, not a label.
		/// </summary>
		public string Name
		{
			get { return (string) GetValue("external_attribute_id"); }
		}

		public string ExternalAttributeId
		{
			get { return Name; }
		}
		public bool IsReadOnly { get; set; }
		
		public virtual DbAttributeDefinition GaltenixAttributeDefinition
		{
			get { return galtenixAttributeDef; }
			// StringId is read from the value, so null is not accepted. The label is computed
			// after the field is assigned, so the stored label is the "Group: Label" form.
			set
			{
				galtenixAttributeDef = value;
				SetValue("galtenix_attribute_id", galtenixAttributeDef.StringId);
				SetValue("galtenix_attribute_label", GaltenixAttributeLabel);
			}
		}

		public IExternalAttributeDefinition ExternalAttributeDefinition
		{
			get { return externalAttributeDef; }
			set
			{
				externalAttributeDef = value;
				SetValue("external_attribute_id", externalAttributeDef.StringId);
				SetValue("external_attribute_label", ExternalAttributeLabel);
			}
		}

		public bool IsSelected { get; set; }

		public string GaltenixAttributeLabel
		{
			get
			{
				if (galtenixAttributeDef != null)
					return galtenixAttributeDef.GroupLabel + ": " + galtenixAttributeDef.Label;
				// For example, a stored label "Width" with no definition gives "ERROR: Width does
				// not exist".
				return "ERROR: " + GetValue("galtenix_attribute_label") + " does not exist";
			}
		}

		public string ExternalAttributeLabel
		{
			get
			{
				if (externalAttributeDef != null)
					return externalAttributeDef.GroupLabel + ": " + externalAttributeDef.Label;
				// Used only when no external definition was resolved.
				if (ExternalSystemSupportsAttributeCreation)
					return GetValue("external_attribute_label") + " (does not exist, but will be created)";
				return "ERROR: " + GetValue("external_attribute_label") + " does not exist";
			}
		}

		public string SyncDirection
		{
			get
			{
				// Any direction value other than the three listed shows as "NA".
				switch (Direction)
				{
					case AttributeConfigurationElementDirection.Key:
						return "==";
					case AttributeConfigurationElementDirection.ToExternalApplication:
						return "-->";
					case AttributeConfigurationElementDirection.ToGaltenix:
						return "<--";
					default:
						return "NA";
				}
			}
		}

		public string SyncDirectionLabel
		{
			get
			{
				switch (Direction)
				{
					case AttributeConfigurationElementDirection.Key:
						return "Key attribute used for comparing";
					case AttributeConfigurationElementDirection.ToExternalApplication:
						return "Write data to Model";
					case AttributeConfigurationElementDirection.ToGaltenix:
						return "Write data to galteNix";
					default:
						return "NA";
				}
			}
		}


		public AttributeConfigurationElementDirection Direction
		{
			// The raw column value is cast straight to the enum, with no range check.
			get { return (AttributeConfigurationElementDirection) GetAttribute("direction").Value; }
		}

		public override bool IsEditable
		{
			get { return CSProject.CurrentInstance.CurrentUser.AdmRights == 1; }
		}

		internal bool ExternalSystemSupportsAttributeCreation { get; set; }

		protected override string DbRelationName
		{
			get { return "external_app_configuration_element"; }
		}

		public override string ToString()
		{
			// HasAttribute guards the read of the direction column, so an element without that
			// column prints "NO DIRECTION".
			return string.Format("galteNix attribute: '{0}' {1} Model parameter: '{2}'", GaltenixAttributeLabel, HasAttribute("direction") ? SyncDirection : "NO DIRECTION", ExternalAttributeLabel);
		}

		/// <summary>
		/// Errors accumulate into errorMsg. A missing galteNix attribute returns at once, because the
		/// later checks read its definition.
		/// </summary>
		internal bool Validate(HashSet<string> uniqueNames, out string errorMsg)
		{
			errorMsg = string.Empty;
			if (GaltenixAttributeDefinition == null)
			{
				if (GaltenixAttributeDefinition == null)
					errorMsg += "ERROR: galteNix attribute '" + GetValue("galtenix_attribute_label") + "' does not exist" + Environment.NewLine;
				return false;
			}
			// A missing external definition is an error only when the external system cannot
			// create it.
			if (ExternalAttributeDefinition == null && !ExternalSystemSupportsAttributeCreation)
			{
				errorMsg += "ERROR: Model attribute '" + GetValue("external_attribute_label") + "' does not exist" + Environment.NewLine;
			}
			if (Direction == AttributeConfigurationElementDirection.ToGaltenix &&
				GaltenixAttributeDefinition.IsReadOnly)
			{
				errorMsg +=
					string.Format(
						"ERROR: \"{0}\" is set to be overwritten with data, but it is marked as read only.",
						GaltenixAttributeLabel);
			}
			// The null check is needed because an external definition may be missing when creation
			// is supported.
			if (Direction == AttributeConfigurationElementDirection.ToExternalApplication && ExternalAttributeDefinition != null &&
				ExternalAttributeDefinition.IsReadOnly)
			{
				errorMsg +=
					string.Format(
						"ERROR: \"{0}\" is set to be overwritten with data, but it is marked as read only.",
						ExternalAttributeLabel);
			}
			// Uniqueness is keyed on the stored external id. Two elements with "W" give an error
			// on the second one, which does not re-add the id.
			string currentName = (string) GetValue("external_attribute_id");
			if (uniqueNames.Contains(currentName))
				errorMsg +=
					string.Format(
						"ERROR: \"{0}\" parameter name is not unique. Only unique attribute names can be used in configuration.",
						ExternalAttributeLabel);
			else
				uniqueNames.Add(currentName);

			// True only when no message was added.
			return string.IsNullOrEmpty(errorMsg);
		}
	}

    /// <summary>
    /// Element for dynamic attributes. Its setter casts the value to DbDynamicAttributeDefinition,
    /// which throws for other types. It then creates text attributes flag_no, group_no,
    /// group_element_no and field_no on this item and copies the matching numbers into them.
    /// </summary>
    public class AttributeConfigurationDynElement : AttributeConfigurationElement
    {
        public override DbAttributeDefinition GaltenixAttributeDefinition
        {
            get
            {
                return base.GaltenixAttributeDefinition;
            }
            set
            {
                base.GaltenixAttributeDefinition = value;
                var dynAttrDef = (DbDynamicAttributeDefinition)value;
                DbAttributeDefinition attrDef = new DbValueAttributeDefinition("FlagNo", "conf", "flag_no", false, false, new AttributeType(AttributeUnitType.Text));
                var att = attrDef.CreateAttribute(this);
                att.Value = dynAttrDef.FlagNo;

                attrDef = new DbValueAttributeDefinition("GroupNo", "conf", "group_no", false, false, new AttributeType(AttributeUnitType.Text));
                att = attrDef.CreateAttribute(this);
                att.Value = dynAttrDef.GroupNo;

                attrDef = new DbValueAttributeDefinition("GroupElementNo", "conf", "group_element_no", false, false, new AttributeType(AttributeUnitType.Text));
                att = attrDef.CreateAttribute(this);
                att.Value = dynAttrDef.GroupElementNo;

                attrDef = new DbValueAttributeDefinition("FieldNo", "conf", "field_no", false, false, new AttributeType(AttributeUnitType.Text));
                att = attrDef.CreateAttribute(this);
                att.Value = dynAttrDef.FieldNo;
            }
        }
    }

    public class AttributeConfigurationArticleElement : AttributeConfigurationDynElement
    {
        /// <summary>
        /// Article elements are stored in a separate relation from the base elements.
        /// </summary>
        protected override string DbRelationName
        {
            get { return "external_app_configuration_article_element"; }
        }

    }

}
